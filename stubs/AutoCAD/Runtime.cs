// Stand-in for Autodesk.AutoCAD.Runtime: command registration attributes, the extension-application
// interface, error codes and unit conversion of distances.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Runtime
{
    public partial interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [Flags]
    public enum CommandFlags
    {
        Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4, NoMultiple = 0x200000, NoUndoMarker = 0x800,
        NoBlockEditor = 0x80000, Session = 0x20000000
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public partial class CommandMethodAttribute : Attribute
    {
        public string GlobalName { get; }
        public CommandFlags Flags { get; }
        public CommandMethodAttribute(string globalName) : this(globalName, CommandFlags.Modal) { }
        public CommandMethodAttribute(string globalName, CommandFlags flags) { GlobalName = globalName; Flags = flags; }
    }

    public enum ErrorStatus { OK = 0, NotApplicable = 3, InvalidInput = 5, KeyNotFound = 100, NullObjectId = 108, WasErased = 86, FileNotFound = 87 }

    public partial class Exception : System.Exception
    {
        public ErrorStatus ErrorStatus { get; }
        public Exception(ErrorStatus status) : base(status.ToString()) { ErrorStatus = status; }
        public Exception(ErrorStatus status, string message) : base(message) { ErrorStatus = status; }
    }

    public enum DistanceUnitFormat { Current = -1, Scientific = 1, Decimal = 2, Engineering = 3, Architectural = 4, Fractional = 5 }
    public enum AngularUnitFormat { Current = -1, Degrees = 0, DegreesMinutesSeconds = 1, Gradians = 2, Radians = 3, SurveyorUnits = 4 }

    public static partial class Converter
    {
        /// <summary>Parses a distance: plain numbers, inches, feet-inches and fractions ("3/8", 1'-6", 2 1/2").</summary>
        public static double StringToDistance(string value, DistanceUnitFormat unitType)
        {
            string s = (value ?? "").Trim().Replace("\"", "");
            if (s.Length == 0) throw new Exception(ErrorStatus.InvalidInput);
            double feet = 0;
            int q = s.IndexOf('\'');
            if (q >= 0) { feet = double.Parse(s.Substring(0, q), CultureInfo.InvariantCulture); s = s.Substring(q + 1).Trim().TrimStart('-').Trim(); }
            double inches = 0;
            foreach (string part in s.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int slash = part.IndexOf('/');
                if (slash > 0) inches += double.Parse(part.Substring(0, slash), CultureInfo.InvariantCulture) / double.Parse(part.Substring(slash + 1), CultureInfo.InvariantCulture);
                else inches += double.Parse(part, CultureInfo.InvariantCulture);
            }
            return feet * 12 + inches;
        }

        public static string DistanceToString(double value, DistanceUnitFormat format, int precision)
        {
            if (format != DistanceUnitFormat.Architectural) return Math.Round(value, precision).ToString("F" + precision, CultureInfo.InvariantCulture);
            int ft = (int)(Math.Abs(value) / 12);
            double inch = Math.Abs(value) - ft * 12;
            return (value < 0 ? "-" : "") + ft + "'-" + Math.Round(inch, precision).ToString(CultureInfo.InvariantCulture) + "\"";
        }

        public static string AngleToString(double value, AngularUnitFormat format, int precision)
        {
            double v = format == AngularUnitFormat.Degrees ? value * 180 / Math.PI : value;
            return Math.Round(v, precision).ToString("F" + precision, CultureInfo.InvariantCulture);
        }
    }

    public partial class RXClass
    {
        public string Name { get; }
        public string DxfName { get; }
        public RXClass(string name, string dxfName) { Name = name; DxfName = dxfName; }
    }

    public static partial class RXObject
    {
        public static RXClass GetClass(Type t) => new RXClass("AcDb" + t.Name, Autodesk.AutoCAD.DatabaseServices.DBObject.DxfNameOf(t));
    }
}
