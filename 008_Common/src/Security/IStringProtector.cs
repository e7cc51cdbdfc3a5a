/*
 * Protect and unprotect pairs for current-user scope and for local-computer scope, each mapping a
 * string to a string.
 */
namespace Common.Security
{
    public interface IStringProtector
    {
        string ProtectWithCurrentUser(string unprotectedText);

        string ProtectWithLocalComputer(string unprotectedText);

        string UnprotectWithLocalComputer(string protectedText);

        string UnprotectWithCurrentUser(string protectedText);
    }
}
