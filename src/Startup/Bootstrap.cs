/*
 * Bootstrap has only an empty constructor and holds no state.
 */
namespace Startup
{
    internal class Bootstrap
    {
        public Bootstrap()
        {

        }
    }
}
