/*
 * Builds the dependency-injection container at start-up and stores it in the application's
 * Properties, where ApplicationServiceExtensions.GetService finds it.
 */
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.RatioService;

namespace MovieMaker
{
    /// <summary>
    /// The program's start: creates the services and registers them for GetService.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            var services = new ServiceCollection();
            // Singletons: every lookup of ILog, IProjectManager or IElementConverter gets the same
            // instance.
            services.AddSingleton<ILog, FileLog>();
            services.AddSingleton<IProjectManager, ProjectManager>();
            services.AddSingleton<IElementConverter, ElementConverter>();
            // GetService reads this exact key; without it every lookup returns null.
            Properties[ApplicationServiceExtensions.ServiceProviderKey] = services.BuildServiceProvider();
        }
    }
}
