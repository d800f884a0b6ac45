// Namespaces that files of this project import but that hold no type of their own any more
// (older names of the data layer); declared so that those using directives resolve.
namespace EvdeRen.Data.Account.Debt { }
namespace EvdeRen.Data.ActivityReportModel { }
namespace EvdeRen.Data.ActivityReportModel.Abstraction { }
namespace EvdeRen.Data.Backups { }
namespace EvdeRen.Data.Budgets { }
namespace Data.Shared { }
namespace CoinKeper.Data.Transactions.Factories { }
namespace LorsaTec.Data.Transactions.Factories { }
