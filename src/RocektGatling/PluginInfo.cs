namespace RocektGatling {
    public static class PluginInfo {
        public const string PLUGIN_GUID = "plonk.rocketgatling";
        public const string PLUGIN_NAME = "RocketGatling";
        public const string PLUGIN_VERSION = "1.0.0";
    }
}
