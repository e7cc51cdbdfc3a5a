// Stand-in for GraphQL.Client (not served): the data and errors of a GraphQL response.
namespace GraphQL
{
    using System.Collections.Generic;

    public class GraphQLResponse<T>
    {
        public T Data { get; set; }

        public GraphQLError[] Errors { get; set; }
    }

    public class GraphQLError
    {
        public string Message { get; set; }

        public Dictionary<string, object> Extensions { get; set; }
    }
}
