/*
 * Holds hanger table settings for one AutoCAD document: eight string constants naming hanger
 * tables, a table index and variant, and eight PipeHangerTable slots behind plain get/set
 * properties. Constructing it stores the document in a static field and creates a ProgressLogger
 * from the document's path.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
    public sealed partial class HangerProject
    {
        /// <summary>
        /// String constants naming eight hanger tables. Because they are const, their values are
        /// compiled into any code that uses them.
        /// </summary>
        public const string PipeHangerTable = "Pipe Hanger Table";
        public const string CopperHangerTable = "Copper Hanger Table";
        public const string Pvc40HangerTable = "PVC40 Hanger Table";
        public const string Pvc80HangerTable = "PVC80 Hanger Table";
        public const string PexHangerTable = "PEX Hanger Table";
        public const string RectHangerTable = "Rect Hanger Table";
        public const string RoundHangerTable = "Round Hanger Table";
        public const string OvalHangerTable = "Oval Hanger Table";

        private int _tableIndex;
        private int _tableVariant;
        private Hangers.PipeHangerTable _firstTable;
        private Hangers.PipeHangerTable _secondTable;
        private Hangers.PipeHangerTable _thirdTable;
        private Hangers.PipeHangerTable _fourthTable;
        private Hangers.PipeHangerTable _fifthTable;
        private Hangers.PipeHangerTable _sixthTable;
        private Hangers.PipeHangerTable _seventhTable;
        private Hangers.PipeHangerTable _eighthTable;

        /// <summary>
        /// This field is static, so all instances share it, and each construction replaces the
        /// document that every instance sees.
        /// </summary>
        private static Document _document;

        public HangerProject(Autodesk.AutoCAD.ApplicationServices.Document document)
        {
            _document = document;
            // The path from DocumentHelper is used here only to create the logger.
            string documentPath = DocumentHelper.GetDocumentPath(document);
            _logger = new ProgressLogger(documentPath);
        }

        /// <summary>
        /// Stored as given, with no range check against the eight tables.
        /// </summary>
        public int TableIndex
        {
            get { return _tableIndex; }
            set { _tableIndex = value; }
        }

        public int TableVariant
        {
            get { return _tableVariant; }
            set { _tableVariant = value; }
        }

        /// <summary>
        /// All eight slots use the same PipeHangerTable type and are set independently; nothing
        /// here ties a slot to TableIndex or TableVariant.
        /// </summary>
        public Hangers.PipeHangerTable FirstTable
        {
            get { return _firstTable; }
            set { _firstTable = value; }
        }

        public Hangers.PipeHangerTable SecondTable
        {
            get { return _secondTable; }
            set { _secondTable = value; }
        }

        public Hangers.PipeHangerTable ThirdTable
        {
            get { return _thirdTable; }
            set { _thirdTable = value; }
        }

        public Hangers.PipeHangerTable FourthTable
        {
            get { return _fourthTable; }
            set { _fourthTable = value; }
        }

        public Hangers.PipeHangerTable FifthTable
        {
            get { return _fifthTable; }
            set { _fifthTable = value; }
        }

        public Hangers.PipeHangerTable SixthTable
        {
            get { return _sixthTable; }
            set { _sixthTable = value; }
        }

        public Hangers.PipeHangerTable SeventhTable
        {
            get { return _seventhTable; }
            set { _seventhTable = value; }
        }

        public Hangers.PipeHangerTable EighthTable
        {
            get { return _eighthTable; }
            set { _eighthTable = value; }
        }
    }
}
