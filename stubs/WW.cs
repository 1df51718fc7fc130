// Stand-in for the WW.* libraries, which can't be had. The plug-in imports these namespaces but
// uses no type of them; one empty class each lets the imports resolve.
namespace WW
{
    internal class NamespaceAnchor
    {
    }
}

namespace WW.Windows.Forms
{
    internal class NamespaceAnchor
    {
    }
}

namespace WW.Collections.Generic
{
    internal class NamespaceAnchor
    {
    }
}
