// Stand-in for the FDT 1.x interop library under the spelling the topology editor control uses (Fdt100Lib):
// only the interfaces and members it calls or implements.
namespace Fdt100Lib
{
    public interface IDtm
    {
    }

    public interface IDtmActiveXControl
    {
        bool Init(string invokeId, string functionCall, IDtm dtm);

        bool PrepareToRelease();
    }
}
