/*
 * Declares a view model with no fields, commands or properties. Its constructor does nothing.
 */
using Cirrious.MvvmCross.ViewModels;
using Chance.MvvmCross.Plugins.UserInteraction;
using FindTheCat.Core.Services;

namespace FindTheCat.Core.ViewModels
{
    public class ShopViewModel
        : MvxViewModel
    {
        #region Constructor

        public ShopViewModel()
        {
        }
        #endregion
    }
}
