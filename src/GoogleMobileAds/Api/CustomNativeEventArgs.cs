using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeEventArgs()
        {

        }
        /// <summary>
        /// The loaded custom native ad passed to listeners; null until the sender sets it.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
