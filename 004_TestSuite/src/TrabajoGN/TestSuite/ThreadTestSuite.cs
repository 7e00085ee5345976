/*
 * Declares an MSTest test class whose single test ends as inconclusive, neither passing nor
 * failing.
 */
using System.Net.Sockets;
using Microsoft.VisualStudio.TestTools.UnitTesting;


namespace GeoNetworking.ThreadTestSuite
{
    [TestClass()]
    public class ThreadTestSuite
    {
        [TestMethod()]
        public void TestCase0()
        {
            // Assert.Inconclusive throws, so the runner reports this test as inconclusive with
            // this message.
            Assert.Inconclusive("Please generate tests from the model.");
        }
    }
}
