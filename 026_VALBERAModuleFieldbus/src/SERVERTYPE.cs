/*
 * Names two roles: Client as 0 and Server as 1.
 */
namespace VALBERA.Module.Fieldbus
{
    public enum SERVERTYPE
    {
       Client,
       Server
    }

}
