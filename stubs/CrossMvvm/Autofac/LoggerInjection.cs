// Stand-in for the maker's MVVM framework: only what the core calls.
using System.Linq;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Autofac.Core.Resolving.Pipeline;
using Common.Logging;
using Common.Logging.Simple;

namespace Brilavel.CrossMvvm.Autofac
{
    /// <summary>
    /// Hands each component an ILog named after its type, and registers a default
    /// ILoggerFactoryAdapter that a later registration replaces.
    /// </summary>
    public class LoggerInjection : Module
    {
        /// <summary>
        /// True: the default adapter writes debug output; false: the default adapter drops all output.
        /// </summary>
        private readonly bool _debugOutput;

        public LoggerInjection(bool debugOutput)
        {
            _debugOutput = debugOutput;
        }

        protected override void Load(ContainerBuilder builder)
        {
            if (_debugOutput)
            {
                builder.RegisterType<DebugLoggerFactoryAdapter>().As<ILoggerFactoryAdapter>().SingleInstance();
            }
            else
            {
                builder.RegisterType<NoOpLoggerFactoryAdapter>().As<ILoggerFactoryAdapter>().SingleInstance();
            }
        }

        protected override void AttachToComponentRegistration(IComponentRegistryBuilder componentRegistry, IComponentRegistration registration)
        {
            var componentType = registration.Activator.LimitType;
            var logParameter = new ResolvedParameter(
                (parameter, context) => parameter.ParameterType == typeof(ILog),
                (parameter, context) => LogManager.GetLogger(componentType));

            registration.PipelineBuilding += (sender, pipeline) =>
                pipeline.Use(PipelinePhase.ParameterSelection, (context, next) =>
                {
                    context.ChangeParameters(context.Parameters.Concat(new[] { logParameter }));
                    next(context);
                });
        }
    }
}
