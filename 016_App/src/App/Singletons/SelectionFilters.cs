/*
 * Three pick filters for Revit selection prompts. One admits family instances by family and,
 * optionally, by type; one admits a fixed set of element ids; one admits elements whose category
 * accepts bound parameters. Each filter accepts every reference, so only the element-level checks
 * narrow the pick.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace App.Singletons {
    public sealed class ElementIdFilter : ISelectionFilter {
        private List<ElementId> familyIds;
        private List<ElementId> symbolIds;

        /// <summary>
        /// Both lists are copied, so later changes to the caller's lists do not affect the filter,
        /// and a null argument becomes an empty list.
        /// </summary>
        public ElementIdFilter(List<ElementId> familyIds = null, List<ElementId> symbolIds = null) {
            this.familyIds = familyIds != null ? new List<ElementId>(familyIds) : new List<ElementId>();
            this.symbolIds = symbolIds == null ? new List<ElementId>() : new List<ElementId>(symbolIds);
        }

        public bool AllowElement(Element e) {
            FamilyInstance instance = e as FamilyInstance;
            if (instance != null) {
                // An empty family list rejects everything, while an empty type list lets any type
                // of a listed family through. For example, families {A} with types {} admits every
                // A instance, but types {T1} admits only A instances of type T1.
                if (familyIds.Contains(instance.Symbol.Family.Id)) {
                    if (symbolIds.Count > 0) {
                        if (!symbolIds.Contains(instance.Symbol.Id)) {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        public bool AllowReference(Reference r, XYZ p) {
            return true;
        }
    }

    public sealed class ElementListFilter : ISelectionFilter {
        private List<ElementId> elementIds;

        public ElementListFilter(List<ElementId> elementIds) {
            this.elementIds = new List<ElementId>(elementIds);
        }

        public ElementListFilter(List<Element> elements) {
            elementIds = ElementHelpers.GetElementIds(elements);
        }

        public bool AllowElement(Element e) {
            if (elementIds.Contains(e.Id)) {
                return true;
            }
            return false;
        }

        public bool AllowReference(Reference r, XYZ p) {
            return true;
        }
    }

    internal sealed class TypedElementFilter : ISelectionFilter {
        public TypedElementFilter() {
        }

        public bool AllowElement(Element e) {
            if (e.Category != null) {
                return e.Category.AllowsBoundParameters;
            }
            return false;
        }

        public bool AllowReference(Reference r, XYZ p) {
            return true;
        }
    }
}
