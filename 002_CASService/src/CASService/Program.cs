using System;

namespace CASService
{
    static class Program
    {
        /// <summary>
        /// All service work runs inside Run; Main returns when Run does.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            new PowerThreadClass().Run();
        }
    }
}
