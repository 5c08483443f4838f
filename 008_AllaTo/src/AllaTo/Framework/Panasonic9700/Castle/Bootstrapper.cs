using Castle.Windsor;
using AllaTo.Framework.Panasonic9700.Castle.Installers;
using AllaTo.Framework.Panasonic9700.Data;

namespace AllaTo.Framework.Panasonic9700.Castle
{
    /// <summary>
    /// Partial view of the container setup; the factory calls its static BootstrapContainer with
    /// the loaded configuration.
    /// </summary>
    public class Bootstrapper
    {
    }
}
