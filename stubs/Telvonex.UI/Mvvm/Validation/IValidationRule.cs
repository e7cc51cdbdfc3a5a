// Stand-in for the maker's Telvonex.UI library (not part of this commit): a rule that a view model
// property's value must pass.
namespace Telvonex.UI.Mvvm.Validation
{
    public interface IValidationRule
    {
        string ErrorMessage { get; }

        bool Validate(object value);
    }
}
