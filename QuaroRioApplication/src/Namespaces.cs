// Namespaces that using directives name but that hold no type.
namespace QuaroRio.Application.Globals { }
namespace QuaroRio.Application.Utils { }
namespace QuaroRio.Application.Controllers { }
namespace QuaroRio.Application.Data { }
