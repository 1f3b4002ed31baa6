/*
 * Turns a string from a caller-supplied callback into a QR code image for binding, and can show a
 * countdown after which the code is hidden. OnLoadQrCode, which the constructor calls, stops any
 * running timer, renders the current message and, for a positive validity, starts a
 * System.Timers.Timer that ticks every 50 ms. OnTimerElapsed subtracts the summed ticks from the
 * validity and updates CountdownText. At zero it disposes the timer and hides both the code and
 * the countdown. The timer field is the shared state that tells a current tick from a stale one.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Ralvolio.Client.Gui.Controls.Translations;
using QRCoder;
using QRCoder.Xaml;
using System.Timers;

namespace Ralvolio.Client.Gui.Controls.ViewModel
{
    /// <summary>
    /// QrCodeViewModel.
    /// </summary>
    public class QrCodeViewModel : BaseViewModel
    {
        #region Member variables
        
        private bool showTimerText;
        private bool showQrCode;
        private bool isCloseButtonFocused = true;
        private string countdownText;
        private ImageSource qrCodeImage;
        /// <summary>
        /// Null while no countdown runs, and replaced on each reload, so ticks from an older timer
        /// can be recognized.
        /// </summary>
        private Timer m_Timer;
        private TimeSpan m_QrCodeValidityTime;
        /// <summary>
        /// The sum of tick intervals since the code was rendered, not measured wall-clock time.
        /// </summary>
        private TimeSpan m_ElapsedTime;
        private Func<string> m_GetQrCodeMessage;

        #endregion

        #region Public bindable properties

        public bool ShowTimerText
        {
            get { return showTimerText; }
            set
            {
                if (showTimerText == value)
                    return;

                showTimerText = value;
                OnPropertyChanged(nameof(ShowTimerText));
            }
        }

        public bool ShowQrCode
        {
            get { return showQrCode; }
            set
            {
                if (showQrCode == value)
                    return;

                showQrCode = value;
                OnPropertyChanged(nameof(ShowQrCode));
            }
        }

        public bool IsCloseButtonFocused
        {
            get { return isCloseButtonFocused; }
            set
            {
                if (isCloseButtonFocused == value)
                    return;

                isCloseButtonFocused = value;
                OnPropertyChanged(nameof(IsCloseButtonFocused));
            }
        }

        public string CountdownText
        {
            get { return countdownText; }
            set
            {
                if (string.Equals(countdownText, value, StringComparison.Ordinal))
                    return;

                countdownText = value;
                OnPropertyChanged(nameof(CountdownText));
            }
        }

        public ImageSource QrCodeImage
        {
            get { return qrCodeImage; }
            private set
            {
                if (Equals(qrCodeImage, value))
                    return;

                qrCodeImage = value;
                OnPropertyChanged(nameof(QrCodeImage));
            }
        }

        public RelayCommand CloseCommand { get; }
        #endregion

        #region Translations

        public string CloseButtonLabel { get; } = Strings.CloseButtonLabel;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the ViewModel.
        /// </summary>
        public QrCodeViewModel(Func<string> getQrCodeMessage, TimeSpan qrCodeValidity)
        {
            // The command parameter is expected to be the window to close; any other parameter is
            // ignored.
            CloseCommand = new RelayCommand(param => OnClose(param));
            this.m_GetQrCodeMessage = getQrCodeMessage;
            this.m_QrCodeValidityTime = qrCodeValidity;
            OnLoadQrCode();
        }

        #endregion

        #region Private methods

        private void OnClose(object param)
        {
            if (param is Window window)
                window.Close();
        }

        /// <summary>
        /// Only the minutes and seconds components are shown, so hours are not shown; for example,
        /// 4 min 59.95 s gives "04:59".
        /// </summary>
        private string GetFormattedCountDownText(TimeSpan restTime)
        {
            return Strings.QrCodeValidity.Replace(
                "[TIME_STRING]", restTime.ToString(@"mm\:ss"));
        }
        #endregion

        #region Public methods

        public void OnLoadQrCode()
        {
            // Disposing the old timer first means a reload restarts the countdown from the full
            // validity time.
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer.Dispose();
                m_Timer = null;
            }

            // The callback is invoked on every load, so a reload renders whatever message the
            // callback returns at that moment.
            var qrCodeData = m_GetQrCodeMessage.Invoke();
            // Uses error correction level M, and GetGraphic(20) draws each QR module 20 units
            // wide.
            var qrCode = new XamlQRCode(new QRCodeGenerator().CreateQrCode(qrCodeData, QRCodeGenerator.ECCLevel.M));
            QrCodeImage = qrCode.GetGraphic(20);

            if (m_QrCodeValidityTime > TimeSpan.Zero)
            {
                m_ElapsedTime = TimeSpan.FromMilliseconds(0);
                // The interval given to the constructor is replaced at once by 50 ms, so the
                // validity time is tracked only in m_QrCodeValidityTime.
                m_Timer = new Timer(m_QrCodeValidityTime.TotalMilliseconds);
                m_Timer.Interval = TimeSpan.FromMilliseconds(50).TotalMilliseconds;
                m_Timer.Elapsed += OnTimerElapsed;
                m_Timer.Start();

                // Shows the full time before the first tick, for example "05:00" for five minutes.
                CountdownText = GetFormattedCountDownText(m_QrCodeValidityTime);
                ShowTimerText = true;
            }
            // The code is shown in every case; a zero or negative validity gives a code with no
            // countdown that never hides.
            ShowQrCode = true;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // A tick of a timer that expiry or a new code already replaced is dropped.
            var timer = (Timer)sender;
            if (timer != m_Timer)
                return;

            // Each tick adds the 50 ms interval. For five minutes, after 20 ticks one second has
            // passed, restTime is 4:59 and the text reads "04:59". After 6000 ticks restTime
            // reaches zero.
            m_ElapsedTime = m_ElapsedTime.Add(TimeSpan.FromMilliseconds(timer.Interval));
            var restTime = m_QrCodeValidityTime.Subtract(m_ElapsedTime);

            if (restTime > TimeSpan.Zero)
            {
                CountdownText = GetFormattedCountDownText(restTime);
            }
            else
            {
                // Clearing m_Timer makes any tick still queued from this timer fail the check at
                // the top.
                timer.Stop();
                timer.Dispose();
                m_Timer = null;

                ShowTimerText = false;
                ShowQrCode = false;
            }
        }

        #endregion
    }
}
