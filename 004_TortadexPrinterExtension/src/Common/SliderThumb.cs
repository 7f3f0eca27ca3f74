/*
 * Holds touch capture on the thumb for the length of one touch. Touch down drops any earlier
 * capture and captures the new device, touch up drops it, and a capture lost while still held is
 * taken back. _deviceCaptured and _touchDevice track the one captured device.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Tortadex.PrinterExtension.Common
{
    public class SliderThumb : Thumb
    {
        private bool _deviceCaptured;
        private TouchDevice _touchDevice;

        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            ReleaseDevice();
            if (e != null)
            {
                CaptureDevice(e.TouchDevice);
            }
        }

        protected override void OnPreviewTouchUp(TouchEventArgs e)
        {
            ReleaseDevice();
        }

        protected override void OnLostTouchCapture(TouchEventArgs e)
        {
            if (e != null && _deviceCaptured)
            {
                // Suppress TouchOver
                CaptureDevice(e.TouchDevice);
            }
        }

        private void ReleaseDevice()
        {
            if (_deviceCaptured)
            {
                // The flag is cleared before releasing, so a lost-capture event raised by this
                // release finds it false and does not recapture.
                _deviceCaptured = false;
                ReleaseTouchCapture(_touchDevice);
            }
        }

        private void CaptureDevice(TouchDevice touchDevice)
        {
            if (CaptureTouch(touchDevice))
            {
                _deviceCaptured = true;
                _touchDevice = touchDevice;
            }
        }
    }
}
