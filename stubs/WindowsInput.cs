// Stand-in for the VirtualKeyCode enum of the InputSimulator package (WindowsInput), which is not served here.
// No member of it is named by the project.
namespace WindowsInput;

public enum VirtualKeyCode
{
}
