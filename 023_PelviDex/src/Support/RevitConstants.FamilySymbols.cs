using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    internal sealed partial class RevitConstants
    {
        /// <summary>Every family type (symbol) of the document.</summary>
        public static List<FamilySymbol> GetFamilySymbols(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().ToList();

        /// <summary>The family type of that name; null when none has it.</summary>
        public static FamilySymbol FindFamilySymbol(List<FamilySymbol> symbols, string name) =>
            symbols.FirstOrDefault(s => s.Name == name);
    }
}
