// Stand-in for the Beam utility namespaces: the game imports them and uses nothing, so each holds one empty class.
namespace Beam.StringExtensions { public static class BeamStrings { } }

namespace Beam.AndroidExtensions { public static class BeamAndroid { } }

namespace Beam.ObjectExtensions { public static class BeamObjects { } }

namespace Beam.Files { public static class BeamFiles { } }
