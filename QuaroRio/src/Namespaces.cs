// Framework namespaces that the game imports but whose members live elsewhere or are not used.

namespace QuaroRio.Registers { }
namespace QuaroRio.Collections { }
namespace QuaroRio.Unity.UI { }
namespace QuaroRio.Base { }
namespace QuaroRio.Parallax { }
namespace QuaroRio.Platform.Host { }
namespace QuaroRio.Platform.Login { }
