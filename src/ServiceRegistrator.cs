/*
 * Autofac module mapping IConcurService to ConcurHandler; by default, each resolution creates a
 * new instance.
 */
using Autofac;

namespace bridaZo
{
    public class ServiceRegistrator : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<ConcurHandler>().As<IConcurService>();
        }
    }
}
