/*
 * Checks the shared Rx and GeoNetworking types directly, without any model. Command derives a
 * session kind and a session id from its AVPs, and Command and GNPacket compare equal by content.
 * The initial traffic class packs MIB values into bit fields.
 */
using System.Linq;
using GNCommonTypes;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RxCommonTypes;

namespace GeoNetworking.ThreadTestSuite
{
    /// <summary>
    /// The shared types that the models rest on.
    /// </summary>
    [TestClass()]
    public class CommonTypesTests
    {
        [TestMethod()]
        public void ProcessAARReadsTheSessionKindFromTheAVPs()
        {
            // The seven pooled AARs map, in this order, to the seven session kinds below.
            Command[] aars = { CommandPool.cmd07, CommandPool.cmd08, CommandPool.cmd09, CommandPool.cmd10, CommandPool.cmd11, CommandPool.cmd12, CommandPool.cmd13 };

            CollectionAssert.AreEqual(new[] {
                SessionKind.Default, SessionKind.IPCTChg, SessionKind.IPFlMan, SessionKind.SDC, SessionKind.SDCU, SessionKind.SubSPS, SessionKind.PrvSPS
            }, aars.Select(Command.ProcessAAR).ToArray());
        }

        [TestMethod()]
        public void GetSessionIdReadsTheFirstAVP()
        {
            Assert.AreEqual(SessionIdPool.sid2, Command.GetSessionId(CommandPool.cmd17));
            // A command without AVPs gives null instead of throwing.
            Assert.IsNull(Command.GetSessionId(new Command(CommandKind.STReq)));
        }

        [TestMethod()]
        public void CommandsAreEqualByKindAndNestedAVPs()
        {
            Command aar = new Command(CommandKind.AAReq);
            aar.avps = aar.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            // aar ends with the session id, the usage-report spec action and the SCDU request AVP,
            // which is what cmd11 carries. other gets the SCD AVP in place of the last one.
            aar.avps = aar.avps.Add(AVP.getSpecActionAVP(SpecActionKinds.USAGE_REPORT));
            Command other = aar;
            aar.avps = aar.avps.Add(AVP.getSCDUReqAVP());
            other.avps = other.avps.Add(AVP.getSCDAVP());

            Assert.AreEqual(CommandPool.cmd11, aar);
            // Equal commands must give equal hash codes; otherwise a set or dictionary of commands
            // would keep both as different.
            Assert.AreEqual(CommandPool.cmd11.GetHashCode(), aar.GetHashCode());
            Assert.AreNotEqual(CommandPool.cmd11, other);
            // Identical AVPs under a different kind still make the commands unequal.
            Assert.AreNotEqual(CommandPool.cmd16, new Command(CommandKind.STAns) { avps = CommandPool.cmd16.avps });
        }

        [TestMethod()]
        public void TrafficClassKeepsEachFieldInItsOwnBits()
        {
            // The MIB value is shared static state. It is saved and restored in finally, so later
            // tests see the original even if the assertion fails.
            byte relevance = MIB.itsGnTrafficClassRelevance;
            try
            {
                MIB.itsGnTrafficClassRelevance = 1;

                // Traced: relevance 1 shifted left by 4 is 0x10, reliability 2 shifted left by 2
                // is 0x08, latency 2 is 0x02, and together they give 0x1A.
                Assert.AreEqual(0x1A, GNPacket.InitialTrafficClass, "relevance 1, reliability and latency 10 in two bits each");
            }
            finally
            {
                MIB.itsGnTrafficClassRelevance = relevance;
            }
        }

        [TestMethod()]
        public void PacketsAreEqualByTheirFields()
        {
            GNPacket copy = new GNPacket(GNPacketPool.lsReq1);
            Assert.AreEqual(GNPacketPool.lsReq1, copy);

            // A change to a single header field is enough to make the packets unequal.
            copy.comHeader.hopLimit--;

            Assert.AreNotEqual(GNPacketPool.lsReq1, copy);
        }
    }
}
