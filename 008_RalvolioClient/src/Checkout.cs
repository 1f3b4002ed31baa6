/*
 * Plain data record of a checkout attempt: user, message, time and success flag.
 */
namespace Ralvolio.Client {
    public class Checkout {
        public string CheckoutUser { get; set; }
        public string Message { get; set; }
        public string CheckoutDatetime { get; set; }
        public bool Successful { get; set; }
    }
}
