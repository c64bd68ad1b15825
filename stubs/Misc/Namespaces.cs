// Namespaces the scripts import but use nothing from (Parse, ArabicSupport, AlleTro.Cmd, UnityEngine.UI); a namespace exists only through a type.
namespace Parse { internal static class Placeholder {} }
namespace ArabicSupport { internal static class Placeholder {} }
namespace AlleTro.Cmd { internal static class Placeholder {} }
namespace UnityEngine.UI { internal static class Placeholder {} }
