namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{

/// <summary>
/// Namespace BriviNex.BaseLib.Presentation.Design.LiveBinding contains design-time definitions related to the
/// live binding functionality.
/// </summary>
/// <remarks>
/// This namespace is the designtime equivalent of namespace <see cref="BaseLib.Presentation.LiveBinding"/>
/// from assembly BriviNex.BaseLibPresentation.dll.
/// </remarks>

class NamespaceDoc
{
};

}
