/// <summary>
/// Version strings that CPManager.Initialize copies into the runtime cross-promotion data.
/// </summary>
public class CPModuleVersion
{
    public const string moduleVersion = "0.9.0";
    public const string apiVersion = "1";
}
