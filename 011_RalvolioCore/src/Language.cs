/*
 * Seven language values with default underlying numbers 0 (eGerman) through 6 (eCroatian).
 */
namespace Ralvolio.Core
{
    public enum Language
    {
        eGerman,
        eFrench,
        eItalian,
        eEnglish,
        eDutch,
        eSpanish,
        eCroatian
    }
}
