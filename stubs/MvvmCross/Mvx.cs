// Stand-in for MvvmCross 3 (Cirrious.CrossCore): a small real IoC container, the trace, and the
// reflection helpers that register an assembly's types against their interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cirrious.CrossCore
{
    public static class Mvx
    {
        private static readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            RegisterFactory(typeof(TInterface), () => instance);
        }

        /// <summary>
        /// Needs a parameterless constructor and calls it directly for each Resolve. MvvmCross also
        /// builds a new instance per Resolve, but through its container, which fills constructor
        /// parameters from registrations.
        /// </summary>
        public static void RegisterType<TInterface, TType>() where TType : TInterface, new()
        {
            RegisterFactory(typeof(TInterface), () => new TType());
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface, new()
        {
            RegisterLazySingleton(typeof(TInterface), () => new TType());
        }

        public static void RegisterLazySingleton(Type type, Func<object> create)
        {
            var lazy = new Lazy<object>(create);
            RegisterFactory(type, () => lazy.Value);
        }

        public static void RegisterFactory(Type type, Func<object> create)
        {
            lock (factories)
            {
                factories[type] = create;
            }
        }

        public static bool CanResolve<T>()
        {
            lock (factories)
            {
                return factories.ContainsKey(typeof(T));
            }
        }

        public static T Resolve<T>()
        {
            Func<object> create;
            lock (factories)
            {
                if (!factories.TryGetValue(typeof(T), out create))
                    throw new InvalidOperationException("Nothing registered for " + typeof(T).FullName);
            }
            return (T)create();
        }

        /// <summary>Forgets every registration (a new app start on the same process).</summary>
        public static void ClearAll()
        {
            lock (factories)
            {
                factories.Clear();
            }
        }

        public static void Trace(string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(format, args));
        }
    }
}

namespace Cirrious.CrossCore.IoC
{
    public class MvxTypeAndInterfaces
    {
        public Type Type { get; set; }

        public Type[] Interfaces { get; set; }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            // Keeps only non-abstract classes that have a public parameterless constructor.
            // MvvmCross also keeps classes whose public constructors take parameters.
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string ending)
        {
            return types.Where(t => t.Name.EndsWith(ending, StringComparison.Ordinal));
        }

        public static IEnumerable<MvxTypeAndInterfaces> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new MvxTypeAndInterfaces { Type = t, Interfaces = t.GetInterfaces() });
        }

        public static void RegisterAsLazySingleton(this IEnumerable<MvxTypeAndInterfaces> pairs)
        {
            foreach (var pair in pairs)
            {
                var type = pair.Type;
                var lazy = new Lazy<object>(() => Activator.CreateInstance(type));
                foreach (var service in pair.Interfaces)
                    Mvx.RegisterFactory(service, () => lazy.Value);
            }
        }
    }
}
