/*
 * Gives a short vibration as touch feedback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone;
using Microsoft.Phone.Info;
using Microsoft.Phone.Controls;

namespace Cryp2pass
{
    public class DeviceTools
    {
        public static void GiveTactileFeedback()
        {
            Microsoft.Devices.VibrateController vibrator = Microsoft.Devices.VibrateController.Default;
            // The pulse lasts 30 milliseconds on the default vibrate controller.
            vibrator.Start(TimeSpan.FromMilliseconds(30));
        }
    }
}
