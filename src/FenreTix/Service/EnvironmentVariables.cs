/*
 * Plain holder for two string settings, VAR1 and VAR2, with no logic.
 */
namespace FenreTix.Service
{
    public class EnvironmentVariables
    {
        public string VAR1 { get; set; } = default!;
        public string VAR2 { get; set; } = default!;
    }
}
