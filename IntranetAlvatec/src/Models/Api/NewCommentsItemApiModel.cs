/*
 * Models a comment thread: the "results" node with its title and first and last messages, and a
 * list of Comment entries. The class-level JsonConverter attribute sends deserialization of
 * NewCommentsItemApiModel through CommentsConverter, so the attributes inside apply only as far as
 * that converter uses them.
 */
using System;
using System.Collections.Generic;
using IntranetAlvatec.Converters;
using Newtonsoft.Json;


namespace IntranetAlvatec.Models.Api
{

    [JsonConverter(typeof(CommentsConverter))]
    public class NewCommentsItemApiModel
    {
        [JsonProperty("results")]
        public Comments Results { get; set; }

        public class Comments
        {
            [JsonProperty("@name")]
            public string Name { get; set; }

            [JsonProperty("@path")]
            public string Path { get; set; }

            [JsonProperty("@id")]
            public Guid Id { get; set; }

            [JsonProperty("@nodeType")]
            public string NodeType { get; set; }

            [JsonProperty("lastMessage")]
            public string LastMessage { get; set; }

            /// <summary>
            /// A non-nullable bool; a missing key leaves it false.
            /// </summary>
            [JsonProperty("locked")]
            public bool Locked { get; set; }

            [JsonProperty("reference")]
            public string Reference { get; set; }

            [JsonProperty("firstMessage")]
            public string FirstMessage { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            /// <summary>
            /// Has no JsonProperty attribute, unlike its siblings, so under default Json.NET
            /// mapping it would bind to a key named "Comment".
            /// </summary>
            public List<Comment> Comment { get; set; }

            [JsonProperty("@nodes")]
            public string[] Nodes { get; set; }
        }

        public class Comment
        {
            [JsonProperty("@name")]
            public string Name { get; set; }

            [JsonProperty("@path")]
            public string Path { get; set; }

            [JsonProperty("@id")]
            public Guid Id { get; set; }

            [JsonProperty("@nodeType")]
            public string NodeType { get; set; }

            [JsonProperty("authorId")]
            public string AuthorId { get; set; }

            [JsonProperty("content")]
            public string Content { get; set; }

            /// <summary>
            /// DateTimeOffset keeps the offset sent with the creation date.
            /// </summary>
            [JsonProperty("creationDate")]
            public DateTimeOffset CreationDate { get; set; }

            /// <summary>
            /// Unlike Comments.Nodes, which is a string array, this list is untyped.
            /// </summary>
            [JsonProperty("@nodes")]
            public List<object> Nodes { get; set; }
        }
    }
}
