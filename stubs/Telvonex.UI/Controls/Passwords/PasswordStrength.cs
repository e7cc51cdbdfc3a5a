// Stand-in for the maker's Telvonex.UI library (not part of this commit): how strong a typed password is.
namespace Telvonex.UI.Controls.Passwords
{
    public enum PasswordStrength
    {
        None,
        Weak,
        Fair,
        Good,
        Strong
    }
}
