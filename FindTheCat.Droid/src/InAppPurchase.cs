/*
 * Android IInAppPurchase implementation that holds only a settable product id; its constructor
 * does nothing.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using FindTheCat.Core.Services;
using Xamarin.InAppBilling;

namespace FindTheCat.Droid
{
    public class InAppPurchase : IInAppPurchase
    {
        public InAppPurchase()
        {
            
        }

        public String ProductId { get; set; }
    }
}
