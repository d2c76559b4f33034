// Stand-ins for names the game only imports and never uses: the namespaces ralverix.dragonfly, dfScriptLite and dfECS,
// and the type dfDebug (`using Debug = dfDebug;`). A namespace exists in another assembly only through a type in it.
namespace ralverix.dragonfly { internal static class Imported { } }
namespace dfScriptLite { internal static class Imported { } }
namespace dfECS { internal static class Imported { } }

public static class dfDebug
{
}
