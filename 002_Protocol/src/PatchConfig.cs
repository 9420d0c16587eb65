/// <summary>
/// Holds one static patch mode shared across the program.
/// </summary>
public class PatchConfig
{
    public enum Config
    {
        Download,
        FullApk
    }

    public PatchConfig()
    {
        return;
    }

    public static PatchConfig.Config _config;
}
