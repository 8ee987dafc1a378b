// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System.Threading.Tasks;
using Velranex.Core.Models.General;

namespace Velranex.Core.Interfaces.Services;

// Declared here rather than beside BackendResult: FinanceReportNeakService names the delegate with
// only Velranex.Core.Interfaces.Services in scope.
public delegate Task BackendResultDelegate(BackendResult result);
