using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Tokenizer
{
    /// <summary>
    /// The tokenizer service, which withdraws an access token at sign-out.
    /// </summary>
    public interface ITokenizerClient
    {
        Task<Response> RevokeAccessAsync(string accessToken, CancellationToken ct);
    }
}
