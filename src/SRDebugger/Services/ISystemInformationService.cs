/*
 * Lists the categories and the ISystemInfo items in each, and builds a nested string-keyed report;
 * includePrivate defaults to false.
 */
using System.Collections.Generic;

namespace SRDebugger.Services
{
    public interface ISystemInformationService
    {
        IEnumerable<string> GetCategories();
        IList<ISystemInfo> GetInfo(string category);

        Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false);
    }
}
