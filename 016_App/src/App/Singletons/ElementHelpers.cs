/*
 * Shared static state and small helper types for Revit element work. It holds numeric constants, a
 * message string and a list of placed instances that any caller can read or replace, plus three
 * tolerance properties and a selection filter that matches one exact runtime type. Because these
 * members are static, their state lasts for the add-in's lifetime across commands.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace App.Singletons {
    internal sealed partial class ElementHelpers {
        private const double Tolerance = 0.0001;
        public const string ProjectCode = "APL";
        private static int counterA;
        private static int counterB;
        private const double Epsilon = 1e-09;
        /// <summary>
        /// Revit stores lengths in feet internally. One foot is 304.8 mm, so the other two factors
        /// are 0.3048 m and 0.3048 cubed.
        /// </summary>
        private const double FeetToMillimeters = 304.79999999999995;
        private const double FeetToMeters = 0.30479999999999996;
        private const double CubicFeetToCubicMeters = 0.02831684659199999;

        public ElementHelpers() {
        }

        public static string lastMessage = "";
        public static List<InstancePlacement> PlacedInstances = new List<InstancePlacement>();

        /// <summary>
        /// The linear, area and volume tolerances all return the same 1e-09 value, so every caller
        /// compares against one threshold.
        /// </summary>
        public static double LinearEpsilon {
            get {
                return Epsilon;
            }
        }

        public static double AreaEpsilon {
            get {
                return Epsilon;
            }
        }

        public static double VolumeEpsilon {
            get {
                return Epsilon;
            }
        }

        private sealed class TypeSelectionFilter : ISelectionFilter {
            private Type elementType;

            public TypeSelectionFilter(Type elementType) {
                this.elementType = elementType;
            }

            /// <summary>
            /// This compares exact runtime types, so subclasses of the requested type are rejected.
            /// </summary>
            public bool AllowElement(Element e) {
                return e.GetType() == elementType;
            }

            public bool AllowReference(Reference r, XYZ p) {
                return true;
            }
        }

        private enum Slot : int {
            Slot0 = 0,
            Slot1 = 1,
            Slot2 = 2,
            Slot3 = 3,
            Slot4 = 4,
            Slot5 = 5,
            Slot6 = 6,
            Slot7 = 7,
            Slot8 = 8,
        }

        public struct TransformInfo {
            public Transform Transform;
            public string Label;
        }
    }
}
