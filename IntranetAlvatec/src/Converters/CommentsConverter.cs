/*
 * Reads comment-thread JSON into NewCommentsItemApiModel for deserialisation only; because
 * CanWrite is false, the serializer never calls WriteJson.
 */
using IntranetAlvatec.Models.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// Reads a comment thread node: its comments are the child nodes that "@nodes" names (no thread: no comments).
    /// </summary>
    public class CommentsConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(NewCommentsItemApiModel);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A missing or non-object "results" gives null here and so an empty Comments.
            var thread = JObject.Load(reader)["results"] as JObject;
            var results = thread?.ToObject<NewCommentsItemApiModel.Comments>() ?? new NewCommentsItemApiModel.Comments();
            // Each name in Nodes is looked up as a property of the same results object, and names
            // with no matching property are dropped, so order follows Nodes. Example: Nodes
            // ["c1","c2"] with only "c1" present yields one comment.
            results.Comment = (results.Nodes ?? new string[0]).Select(n => thread[n]?.ToObject<NewCommentsItemApiModel.Comment>()).Where(c => c != null).ToList();
            return new NewCommentsItemApiModel { Results = results };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
