/*
 * Event arguments that carry one settable Message string describing a load failure.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{

    public class AdFailedToLoadEventArgs : System.EventArgs
    {
        public string Message { get; set; }

    }
}
