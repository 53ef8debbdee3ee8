// Stand-in for the FDT 1.x interop library as the parts name it (Jigfdt.Fdt100): only the interfaces and
// members the parts call or implement, with the signatures they use. No GUIDs: the real ones are not known here.
namespace Jigfdt.Fdt100
{
    public interface IDtm
    {
    }

    public interface IDtmParameter
    {
        string GetParameters(string parameterPath);

        bool SetParameters(string parameterPath, string fdtXmlDocument);
    }

    public interface IDtmActiveXControl
    {
        bool Init(string invokeId, string functionCall, IDtm dtm);

        bool PrepareToRelease();
    }

    public interface IFdtContainer
    {
    }

    public interface IFdtTopology
    {
        string GetChildNodes(string systemTag, string channelPath);

        IDtm GetDtmForSystemTag(string systemTag);

        bool ReleaseDtmForSystemTag(string systemTag);
    }

    public interface IFdtEvents
    {
        void OnChildParameterChanged(string childSystemTag);

        void OnLockDataSet(string systemTag, string userName);

        void OnParameterChanged(string systemTag, string parameter);

        bool OnUnlockDataSet(string systemTag, string userName);
    }
}
