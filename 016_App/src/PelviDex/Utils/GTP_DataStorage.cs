/*
 * Serializable bag of string-keyed dictionaries. It holds list and latest-value pairs for layers
 * and descriptions, a per-key integer for point numbers, and general int, double, string and list
 * maps. The constructor creates every dictionary empty, so a new instance starts with no null
 * field. All field types are themselves serializable.
 */
using System;
using System.Collections.Generic;

namespace PelviDex.Utils {
    /// <summary>
    /// Public mutable fields let callers fill the maps directly. Keys use the default string
    /// comparer, so lookups are case-sensitive.
    /// </summary>
    [Serializable]
    internal sealed class GTP_DataStorage {
        public Dictionary<string, List<string>> LayerDict_;
        public Dictionary<string, string> LastLayerDict_;
        public Dictionary<string, List<string>> DescDict_;
        public Dictionary<string, string> LastDescDict_;
        public Dictionary<string, int> PointNumDict_;
        public Dictionary<string, int> dictInt_;
        public Dictionary<string, double> dictDouble_;
        public Dictionary<string, string> dictString_;
        public Dictionary<string, List<int>> dictIntList_;
        public Dictionary<string, List<double>> dictDoubleList_;
        public Dictionary<string, List<string>> dictStringList_;

        public GTP_DataStorage() {
            LayerDict_ = new Dictionary<string, List<string>>();
            LastLayerDict_ = new Dictionary<string, string>();
            DescDict_ = new Dictionary<string, List<string>>();
            LastDescDict_ = new Dictionary<string, string>();
            PointNumDict_ = new Dictionary<string, int>();
            dictInt_ = new Dictionary<string, int>();
            dictDouble_ = new Dictionary<string, double>();
            dictString_ = new Dictionary<string, string>();
            dictIntList_ = new Dictionary<string, List<int>>();
            dictDoubleList_ = new Dictionary<string, List<double>>();
            dictStringList_ = new Dictionary<string, List<string>>();
        }
    }
}
