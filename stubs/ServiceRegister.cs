// Stand-in for the unpublished library ServiceRegister, written from its callers.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace ServiceRegister;

/// <summary>
/// Marks the assembly of a module whose services a start registers.
/// </summary>
public interface IModule
{
}

/// <summary>
/// Registers a class of a module as a singleton for each interface it implements, and for itself when asked.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class SingletonServiceAttribute : Attribute
{
    public SingletonServiceAttribute(bool registerSelf)
    {
        RegisterSelf = registerSelf;
    }

    public bool RegisterSelf { get; }
}

public static class ServiceRegisterExtensions
{
    /// <summary>
    /// Registers the [SingletonService] classes of the module's assembly.
    /// </summary>
    public static IServiceCollection RegisterModule<TModule>(this IServiceCollection services) where TModule : IModule
    {
        foreach (var type in typeof(TModule).Assembly.GetTypes())
        {
            var attribute = type.GetCustomAttribute<SingletonServiceAttribute>();
            if (attribute == null)
            {
                continue;
            }

            foreach (var serviceType in type.GetInterfaces())
            {
                services.AddSingleton(serviceType, type);
            }

            if (attribute.RegisterSelf)
            {
                services.AddSingleton(type);
            }
        }

        return services;
    }
}
