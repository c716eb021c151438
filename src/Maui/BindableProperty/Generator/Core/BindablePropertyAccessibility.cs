/*
 * Accessibility levels, with Undefined as the default zero value.
 */
namespace Maui.BindableProperty.Generator.Core;

public enum BindablePropertyAccessibility
{
    Undefined,
    Private,
    ProtectedAndInternal,
    Protected,
    Internal,
    ProtectedOrInternal,
    Public,
}
