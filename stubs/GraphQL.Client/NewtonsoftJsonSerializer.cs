// Stand-in for GraphQL.Client (not served): JSON with camel-case names through Newtonsoft.Json.
namespace GraphQL.Client.Serializer.Newtonsoft
{
    using global::Newtonsoft.Json;
    using global::Newtonsoft.Json.Serialization;
    using GraphQL.Client.Abstractions;

    public class NewtonsoftJsonSerializer : IGraphQLJsonSerializer
    {
        private readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public string SerializeToString(GraphQLRequest request)
        {
            // Only the query and variables are written, while the library's serializer also sends
            // the operation name.
            return JsonConvert.SerializeObject(new { query = request.Query, variables = request.Variables }, this.settings);
        }

        public GraphQLResponse<T> DeserializeResponse<T>(string json)
        {
            return JsonConvert.DeserializeObject<GraphQLResponse<T>>(json, this.settings);
        }
    }
}
