/*
 * Static helpers for device classification, number and time formatting, iOS version parsing, Unix
 * timestamps, list shuffling, seeding and rich-text tags. FormatNumber caches its number format in
 * a static field, and the timestamp methods share one UTC epoch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using System.Security.Cryptography;

namespace Obdevel
{
	public static class Utils
    {
        /// <summary>
        /// On iOS and Android a device is a tablet when its diagonal, from pixels over dpi, is at
        /// least 6 inches; e.g. 1536x2048 at 264 dpi is about 9.7 inches. Other platforms return
        /// true.
        /// </summary>
        public static bool IsTablet()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // Calculating device physical screen size
                float screenWidth = (float)Screen.width / Screen.dpi;
                float screenHeight = (float)Screen.height / Screen.dpi;

                // Calculate screen size
                double screenSize = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

                if (screenSize >= 6)
                {
                    // It's a tablet
                    return true;
                }
                else
                {
                    // It's not a tablet
                    return false;
                }
            }
            else
            {
                // It's a desktop
                return true;
            }
        }

		private static System.Globalization.NumberFormatInfo _numberFormat;

        /// <summary>
        /// Zero is returned early because the "#,#" pattern prints nothing for it.
        /// </summary>
        public static string FormatNumber(int p_value)
        {
            if (p_value == 0)
            {
                return "0";
            }

            if (_numberFormat == null)
            {
                _numberFormat = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
                // Digit groups are split by spaces, e.g. 1234567 becomes "1 234 567".
                _numberFormat.NumberGroupSeparator = " ";
            }
            return p_value.ToString("#,#", _numberFormat);
		}

		/// <summary>
		/// Shows hours and minutes from one hour up, minutes and seconds from one minute, else
		/// seconds; e.g. 3725 gives "1h02m", 125 gives "2m05s". TotalHours folds days into hours.
		/// </summary>
		public static string FormatTime(int p_seconds) {
			TimeSpan span = TimeSpan.FromSeconds(p_seconds);

            if ((int)span.TotalHours > 0)
            {
                return string.Format("{0}h{1:D2}m", (int)span.TotalHours, span.Minutes);
            }
            else if (span.Minutes > 0)
            {
                return string.Format("{0}m{1:D2}s", span.Minutes, span.Seconds);
            }
            else
            {
                return string.Format("{0}s", span.Seconds);
            }
        }
				
		/// <summary>
		/// Strips the "iPhone OS " prefix and parses the text before the first dot, so "iPhone OS
		/// 16.4" yields 16; a failed parse leaves 0, not -1.
		/// </summary>
		public static float iOSVersion { get { 
			float osver = -1;
			string verstr = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			int dot = verstr.IndexOf('.');
			string major = dot > 0 ? verstr.Substring(0, dot) : verstr;
			float.TryParse(major, out osver);
			
            return osver;
			}}
		
		static DateTime _epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		public static readonly int DAY = 86400;
		public static readonly int HOUR = 3600;

        public static int Timestamp() {
			double ts = (DateTime.UtcNow - _epochStart).TotalSeconds;
			return (int)ts;
		}

		public static double TimestampDouble(bool p_useOffset = true) {
			double ts = (DateTime.UtcNow - _epochStart).TotalSeconds;
			return ts;
		}

		/// <summary>
		/// Fisher–Yates: n walks down from the end, swapping each slot with a random index in 0..n;
		/// lists of zero or one item stay unchanged.
		/// </summary>
		public static void Shuffle<T>(System.Collections.Generic.IList<T> list)  
		{  
			System.Random rng = new System.Random();  
			int n = list.Count;  
			while (n > 1) {
				n--;
				int k = rng.Next (n + 1);
				T value = list [k];
				list [k] = list [n];
				list [n] = value;
			}  
		}

		/// <summary>
		/// Seeds only UnityEngine.Random; the System.Random used by Shuffle is unaffected.
		/// </summary>
		public static void SetRandomSeed(int seed) {
			UnityEngine.Random.InitState (seed);
		}

		/// <summary>
		/// Converts Unix seconds to a UTC DateTime; DateTimeToTimestamp goes back, dropping
		/// fractions.
		/// </summary>
		public static DateTime LinuxEpochToDateTime(int p_unixTime)
		{
			return new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds (p_unixTime);
		}

		public static long DateTimeToTimestamp(DateTime p_input)
		{
			return (long)(p_input - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

        #region Color converting for RichText
        /// <summary>
        /// Channels scale to 0–255 and truncate, and alpha is dropped; e.g. (1, 0.5, 0) gives
        /// "#FF7F00".
        /// </summary>
        public static string GetHexStringFromColor(Color p_color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}",
                (int) (p_color.r * 255), (int) (p_color.g * 255), (int) (p_color.b * 255));
        }

        public static string GetColorString(Color p_color, string p_text)
        {
            string hexString = GetHexStringFromColor(p_color);

            return "<color=" + hexString + ">" + p_text + "</color>";
        }

        public static string GetSizeString(int p_size, string p_text)
        {
            return "<size=" + p_size.ToString() + ">" + p_text + "</size>";
        }
        #endregion
    }
}
