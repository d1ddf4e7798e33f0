using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Rest.Serialization;
using System.Xml;
using System.IO;

using Newtonsoft.Json;
using Microsoft.Rest;
using Newtonsoft.Json.Serialization;

namespace App
{ 
    /// <summary>
    /// JSON record for one task of a job; property names map to the lower-case keys "taskId",
    /// "filename", "state", "error" and "report".
    /// </summary>
    public sealed class TaskInfo
    {
        public TaskInfo() { }

        public TaskInfo(string TaskId, string Filename, string State, 
                                               string Error, string Report)
        {
            this.TaskId = TaskId;

            this.Filename = Filename;

            this.State = State;

            this.Error = Error;

            this.Report = Report;
        }

        [JsonProperty(PropertyName = "taskId")]
        public string TaskId { get; set; }

        [JsonProperty(PropertyName = "filename")]
        public string Filename { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }

        [JsonProperty(PropertyName = "report")]
        public string Report { get; set; }
    }

    /// <summary>
    /// Reference to a task by id and file name; the C# property is TaskIdProperty but it still
    /// reads and writes the "taskId" key.
    /// </summary>
    public sealed class TaskReference
    {
        /// <summary>
        /// Initializes a new instance of the TaskReference class.
        /// </summary>
        public TaskReference() { }

        /// <summary>
        /// Initializes a new instance of the TaskReference class.
        /// </summary>
        public TaskReference(string TaskId, string Filename)
        {
            this.TaskIdProperty = TaskId;

            this.Filename = Filename;
        }

        [JsonProperty(PropertyName = "taskId")]
        public string TaskIdProperty { get; set; }

        [JsonProperty(PropertyName = "filename")]
        public string Filename { get; set; }
    }

    public sealed class JobIdRecord
    {
        [JsonProperty(PropertyName = "jobId")]
        public string JobIdProperty { get; set; }

        public JobIdRecord() { }

        public JobIdRecord(string JobId)
        {
            this.JobIdProperty = JobId;
        }
    }

    public sealed class TitleRecord
    {
        public TitleRecord() { }
        public TitleRecord(string Title)
        {
            this.Title = Title;
        }

        /// <summary>
        /// Title of report
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }
    }
    
    internal sealed class EmbeddedResourceLoader
    {
        internal static readonly byte[] ResourceBytes;

        internal readonly int ResourceSize;

        static EmbeddedResourceLoader()
        {
            // The static constructor runs once per AppDomain, so this null check only guards a
            // field no other code in this class assigns.
            if (ResourceBytes == null)
            {
                string simp = "QXBsX0dsdWUk";
                byte[] temp = Convert.FromBase64String(simp);
                simp = 
                    System.Text.Encoding.UTF8.GetString(temp, 0, temp.Length);

                var stream = System.Reflection.Assembly.
                    GetExecutingAssembly().GetManifestResourceStream(simp);

                // The stream is null when no manifest resource has the decoded name; the bytes are
                // handed on as returned.
                ResourceBytes = StreamBuffers.aku(97L, stream);
            }
        }
    }

    internal sealed class StreamBuffers
    {
        private static readonly object syncRoot;

        private static readonly int maxValue;

        private static readonly int minValue;

        private static readonly MemoryStream inputBuffer;

        private static readonly MemoryStream outputBuffer;

        private static readonly byte keyByte;

        static StreamBuffers()
        {
            // Every static field is set here once before first use; keyByte is left at its default
            // of zero.
            maxValue = int.MaxValue;
            minValue = int.MinValue;
            inputBuffer = new MemoryStream(0);
            outputBuffer = new MemoryStream(0);
            syncRoot = new object();
        }
    }
    
    /// <summary>
    /// JSON record for a job with its tasks; Tasks stays null when the parameterless constructor is
    /// used and no "tasks" key is read.
    /// </summary>
    public sealed class JobInfo
    {
        [JsonProperty(PropertyName = "jobId")]
        public string JobId { get; set; }

        [JsonProperty(PropertyName = "filename")]
        public string Filename { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "tasks")]
        public IList<TaskInfo> Tasks { get; set; }

        public JobInfo(string JobId, string Filename, string Title, 
                                                  IList<TaskInfo> Tasks)
        {
            this.JobId = JobId;

            this.Filename = Filename;

            this.Title = Title;
            
            this.Tasks = Tasks;
        }
        public JobInfo() { }
    }
    
    public sealed class TimeSpanConverter : Newtonsoft.Json.JsonConverter
    {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, 
                                object value, 
                                Newtonsoft.Json.JsonSerializer serializer)
        {
            var timeSpan = (TimeSpan)value;
            // XmlConvert writes the span in ISO 8601 duration form, so a 90-minute span becomes
            // "PT1H30M" and ReadJson can parse it back with XmlConvert.ToTimeSpan.
            string token = XmlConvert.ToString(timeSpan);
            serializer.Serialize(writer, token);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, 
        Type objectType, object existingValue, 
        Newtonsoft.Json.JsonSerializer serializer)
        {
            var token = serializer.Deserialize<string>(reader);
            // A token that is not a valid duration string makes XmlConvert.ToTimeSpan throw a
            // FormatException, which aborts the whole deserialization.
            return XmlConvert.ToTimeSpan(token);
        }

        public override bool CanConvert(Type objectType)
        {
            // Nullable TimeSpan is accepted too, so a TimeSpan? property is routed here and
            // WriteJson's unboxing cast still succeeds for a non-null value.
            return objectType == typeof(TimeSpan) 
                || objectType == typeof(TimeSpan?);
        }
    }

    public sealed partial class PropertyFilterResolver : 
                                          Newtonsoft.Json.Serialization.
                                              DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(
                                                   System.Reflection.MemberInfo 
                                                       member, 
                                                   MemberSerialization 
                                                       memberSerialization)
        {
            // A fresh state object per member, so each property's ShouldSerialize predicate
            // carries its own PropertyInfo.
            var state = new PropertyFilterState();
            JsonProperty property = base.CreateProperty(member, 
                                                       memberSerialization);
            // Fields and other non-property members give null here and keep the default
            // serialization rule.
            state.Property = member as System.Reflection.PropertyInfo;

            if (state.Property != null)
            {
                property.ShouldSerialize = new Predicate<object>(state.bgy);
            }

            return property;
        }

        private sealed partial class PropertyFilterState
        {
            public System.Reflection.PropertyInfo Property;
        }
    }
}
