// A plain stand-in for ModTool, which is not on this machine.
namespace ModTool.Interface;

public class ModBehaviour : UnityEngine.MonoBehaviour
{
}
