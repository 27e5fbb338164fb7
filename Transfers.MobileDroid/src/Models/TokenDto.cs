/*
 * Plain data types for a signed-in session: the token and its expiry, the user's name and role,
 * the zones listed for them, and mobile app settings with default values.
 */
using System;
using System.Collections.Generic;

#nullable disable

namespace Transfers.MobileDroid.Models
{
    public class TokenDto
    {
        public string Token { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string Username { get; set; }
        public string Role { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// May be null, because nullable checks are disabled in this file and no default is set.
        /// </summary>
        public List<Zone> Zones { get; set; }
        public MobileSettingsDto MobileSettings { get; set; }
        public int ScanMode { get; set; }
        public int ImageRotationAngle { get;set; }
        public string MobileSettingsJson { get; set; }

        //wybrana pozycja
        public int SelectedLocationId { get;  set; }
        public string SelectedLocation { get;  set; }
    }

    public class Zone
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Capacity and CurrentLevel are plain counts, and nothing here keeps CurrentLevel within
        /// Capacity.
        /// </summary>
        public int Capacity { get; set; }
        public int CurrentLevel { get; set; }
    }

    /// <summary>
    /// These defaults hold when an instance is created without setting the values. gpsAccuracy,
    /// identyfierRecognitionOption and imageRotationAngle default to 0.
    /// </summary>
    public class MobileSettingsDto
    {
        public int readImageQuality { get; set; } = 90;
        public int readImagePhotoSize { get; set; } = 1;
        public int gpsAccuracy { get; set; }
        public int ocrMinCharRead { get; set; } = 3;
        public int ocrMaxCharRead { get; set; } = 9;
        public bool ocrAuto { get; set; } = true;
        public int anylineAutoScanDelay { get; set; } = 1000;
        public int identyfierRecognitionOption { get; set; }
        public int bgLocationDelay { get; set; } = 15;
        public int imageRotationAngle { get; set; }
    }


    public class ZoneLocationHelper
    {
        public int Id { get; set; }
        public string Name { get; set; }

    }
}
