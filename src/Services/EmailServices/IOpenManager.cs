/*
 * Contract with one parameterless call that opens mail.
 */
namespace ElroTor.Services.EmailServices;

public interface IOpenManager
{
    void OpenMail();
}
