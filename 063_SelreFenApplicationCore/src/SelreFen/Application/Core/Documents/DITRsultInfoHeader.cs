using System;
using VALBERA.Documenting.Common;

namespace SelreFen.Application.Core.Documents
{
    /// <summary>
    /// The head of a stored test result: what a result list shows before the whole result is
    /// loaded by its id.
    /// </summary>
    public class DITRsultInfoHeader
    {
        public Guid ID { get; set; }

        public string Operator { get; set; }

        public ResultType ResultType { get; set; }

        public DateTime ExecuteDateTime { get; set; }
    }
}
