// Stand-in for Autodesk.AutoCAD.ApplicationServices.Application.Invoke (calling a loaded AutoLISP
// function) and the DIMSCALE value of Autodesk.AutoCAD.DatabaseServices.Database.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        /// <summary>The AutoLISP functions loaded in the session, by name (none unless registered).</summary>
        public static readonly Dictionary<string, Func<ResultBuffer, ResultBuffer>> LispFunctions =
            new Dictionary<string, Func<ResultBuffer, ResultBuffer>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Calls the function named by the first value with the whole buffer; an unknown function is an error, as in AutoCAD.</summary>
        public static ResultBuffer Invoke(ResultBuffer args)
        {
            TypedValue[] values = args.AsArray();
            string name = values.Length > 0 ? Convert.ToString(values[0].Value) : "";
            if (!LispFunctions.TryGetValue(name, out Func<ResultBuffer, ResultBuffer> f))
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "no function definition: " + name);
            }
            return f(args);
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        /// <summary>The overall dimension scale (DIMSCALE).</summary>
        public double Dimscale { get; set; } = 1.0;
    }
}
