// Namespaces that files of the logic import but that hold no type (older names); declared so that those using directives resolve.
namespace EvdeRen.Common { }
namespace EvdeRen.Generics { }
namespace Evderen.Domain { }
namespace Logic.MVVM.Interfaces { }
namespace Evderen.Logic.Swarm { }
namespace Evderen.Services.Analytics { }
namespace Evderen.Services.CommonLogic.Entity { }
namespace Common { }
namespace CommonLogic.NET.Services.API { }
