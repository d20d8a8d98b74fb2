/*
 * Exposes one step that takes no arguments and returns nothing.
 */
namespace Installer.Services.Interfaces;

public interface IPrebuildManager
{
    public void PrebuildResourcesPacking();
}
