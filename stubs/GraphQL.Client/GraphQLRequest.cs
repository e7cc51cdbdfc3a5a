// Stand-in for GraphQL.Client (not served): a query or mutation with its variables.
namespace GraphQL
{
    public class GraphQLRequest
    {
        public string Query { get; set; }

        public object Variables { get; set; }
    }
}
