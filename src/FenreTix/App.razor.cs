using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using FenreTix.ViewModel;

namespace FenreTix
{
    public partial class App : ComponentBase
    {
    }
}
