/*
 * Three test phases with fixed integer values 0 to 2.
 */
namespace VALBERA.App.PSVTest
{
    enum testState
    {
        Prepare = 0,
        Running = 1,
        Complete = 2
    }
}
