/*
 * Holds the GraphQL error extension code that marks unauthenticated requests.
 */
namespace NorraRia.Vms.Private
{
    internal class GraphQLErrorCodes
    {
        public const string Unauthenticated = "UNAUTHENTICATED";
    }
}
