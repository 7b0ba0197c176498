// Joins the maker's two namespace names. Its types live in Synetro, imported everywhere by the line
// below; a using alias can't serve `using Tactile;`, so Tactile is a namespace of its own, and the
// one type named under both (ConfigurationManager) lives in the global namespace with a name in each.
global using Synetro;

namespace Synetro
{
    public class ConfigurationManager : global::ConfigurationManager
    {
        private ConfigurationManager() : base(null) { }
    }
}

namespace Tactile
{
    public class ConfigurationManager : global::ConfigurationManager
    {
        private ConfigurationManager() : base(null) { }
    }
}

namespace Tactile.Lasers3.Game.Pets { }
