/*
 * Registers each creatable type whose name ends in Service as a lazy singleton under its
 * interfaces, then makes StartViewModel the first screen.
 */
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.ViewModels;

namespace FindTheCat.Core
{
	public class App : MvxApplication
	{
		public override void Initialize ()
		{
			CreatableTypes()
				.EndingWith("Service")
				.AsInterfaces()
				.RegisterAsLazySingleton();

			RegisterAppStart<StartViewModel>();
		}
	}
}
