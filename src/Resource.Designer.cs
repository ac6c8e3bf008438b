#pragma warning disable 1591

namespace RalteRex {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Android.Resource.Designer", "8.0.100")]
    public partial class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant {
        public Resource() {
        }
    }
}
#pragma warning restore 1591
