/*
 * Checks the location service of the GeoNetworking unit model. GeoUnicast sends a payload straight
 * to a destination that is already known; for an unknown one, it buffers the payload and starts a
 * search. LSTimer, LTRecordExpires and LSBufferedPacketExpires end or advance that search.
 * LSRequestReceived and LSReplyReceived take a number that picks the heard packet, and they return
 * a FullResult whose ToString prints the sent packets as count:[list] followed by the broadcast
 * ones in the same form. Location entries, searches and buffers persist between calls, so the
 * order of steps within a test decides each result.
 */
using System;
using GNCommonTypes;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GeoNetworking.ThreadTestSuite
{
    /// <summary>
    /// The location service rules of GeoNetworkingUnitModel, each test from the initial state.
    /// Station a1 is the local one; the packet pools' requests and replies come from a2 and a3.
    /// </summary>
    [TestClass()]
    public class GeoNetworkingTests
    {
        [TestInitialize()]
        public void StartFromTheInitialState()
        {
            ModelState.Reset(typeof(GeoNetworkingUnitModel));
        }

        [TestMethod()]
        public void GeoUnicastToAKnownDestinationSendsItsPayload()
        {
            // Hearing request 1 puts a3 in the table, so the payload leaves at once as a
            // GEOUNICAST and no search is started.
            GeoNetworkingUnitModel.LSRequestReceived(1);

            GNPacket packet = GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a3);

            Assert.AreEqual("GEOUNICAST-000000000001-000000000001<A>", packet.ToString());
            Assert.AreEqual(GNAddressPool.a3, packet.destLPV.gnAddr);
        }

        [TestMethod()]
        public void GeoUnicastToAnUnknownDestinationStartsALocationService()
        {
            // With no neighbour known, the search's request is held back, so the caller gets a
            // null packet.
            Assert.IsTrue(GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2).isNull(), "no neighbour: the request waits");
            // The next heard packet releases the held request as well. Two LS_REQUESTs are
            // broadcast: the local one and the forwarded one.
            Assert.AreEqual("0:[]2:[LS_REQUEST-000000000001-000000000001-000000000002,LS_REQUEST-000000000003-000000000001-000000000004]", GeoNetworkingUnitModel.LSRequestReceived(1).ToString(),
                "the waiting request goes out once a neighbour is heard");

            // a4 is still unknown, but a neighbour now exists, so the search's request is returned
            // right away.
            GNPacket request = GeoNetworkingUnitModel.GeoUnicast("B", GNAddressPool.a4);

            Assert.AreEqual(HeaderType.LS_REQUEST, request.comHeader.hdType);
            Assert.AreEqual(GNAddressPool.a4, request.soughtAddr);
        }

        [TestMethod()]
        public void GeoUnicastToADestinationWithAPendingSearchBuffersThePayload()
        {
            GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2);

            // A search for a2 is already running, so this payload waits behind A. Index 1 is valid
            // in the next step only because two payloads are now buffered.
            Assert.IsTrue(GeoNetworkingUnitModel.GeoUnicast("B", GNAddressPool.a2).isNull());
            GeoNetworkingUnitModel.LSBufferedPacketExpires(1, GNAddressPool.a2);
        }

        [TestMethod()]
        public void HearingADestinationWithAPendingSearchSendsItsPayloadAndEndsTheSearch()
        {
            GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2);

            // Request 3 comes from a2, so the buffered A goes out and the search ends. Its timer
            // is no longer enabled after that.
            Assert.AreEqual("[GEOUNICAST-000000000001-000000000001<A>-000000000002]", GeoNetworkingUnitModel.LSRequestReceived(3).sent.ToString());

            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LSTimer(GNAddressPool.a2));
        }

        [TestMethod()]
        public void LSTimerRetransmitsTheRequest()
        {
            GeoNetworkingUnitModel.LSRequestReceived(1);
            GNPacket request = GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2);

            // With a neighbour known, a retransmission equals the original request.
            Assert.AreEqual(request, GeoNetworkingUnitModel.LSTimer(GNAddressPool.a2));
        }

        [TestMethod()]
        public void LSTimerGivesTheSearchUpAfterTheLastRetransmission()
        {
            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LSTimer(GNAddressPool.a2), "no timer runs yet");
            GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2);
            // Each of the MaxRetrans timer steps retransmits. The step after them gives up,
            // returns null and removes the search.
            for (int i = 0; i < MIB.itsGnLocationServiceMaxRetrans; i++)
                GeoNetworkingUnitModel.LSTimer(GNAddressPool.a2);

            Assert.IsTrue(GeoNetworkingUnitModel.LSTimer(GNAddressPool.a2).isNull());

            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LSTimer(GNAddressPool.a2));
            // Once the search is gone, its location-table expiry is not enabled either.
            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LTRecordExpires(GNAddressPool.a2));
        }

        [TestMethod()]
        public void LTRecordExpiresEndsTheSearch()
        {
            GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2);

            GeoNetworkingUnitModel.LTRecordExpires(GNAddressPool.a2);

            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LSTimer(GNAddressPool.a2));
            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LTRecordExpires(GNAddressPool.a2));
        }

        [TestMethod()]
        public void LSBufferedPacketExpiresDropsTheGivenPayload()
        {
            GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2);
            GeoNetworkingUnitModel.GeoUnicast("B", GNAddressPool.a2);
            GeoNetworkingUnitModel.GeoUnicast("C", GNAddressPool.a2);

            // A, B and C sit at indices 0, 1 and 2. Dropping index 1 removes B, so the reply from
            // a2 then sends A and C in that order.
            GeoNetworkingUnitModel.LSBufferedPacketExpires(1, GNAddressPool.a2);

            Assert.AreEqual("[GEOUNICAST-000000000001-000000000001<A>-000000000002,GEOUNICAST-000000000001-000000000001<C>-000000000002]", GeoNetworkingUnitModel.LSReplyReceived(2).sent.ToString());
        }

        [TestMethod()]
        public void LSBufferedPacketExpiresIsNotEnabledOutOfRange()
        {
            GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2);

            // With a single payload only index 0 exists, so 1 and -1 are out of range. a4 has no
            // search at all.
            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LSBufferedPacketExpires(1, GNAddressPool.a2));
            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LSBufferedPacketExpires(-1, GNAddressPool.a2));
            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LSBufferedPacketExpires(0, GNAddressPool.a4));
        }

        [TestMethod()]
        public void LSRequestForTheLocalAddressIsAnsweredToItsSource()
        {
            // Request 2 seeks the local station. One LS_REPLY is sent back and nothing is
            // broadcast.
            Assert.AreEqual("1:[LS_REPLY-000000000001-000000000001-000000000002-000000000002]0:[]", GeoNetworkingUnitModel.LSRequestReceived(2).ToString());

            Assert.AreEqual("GEOUNICAST-000000000001-000000000001<A>", GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2).ToString(),
                "the source it was relayed from is learnt");
        }

        [TestMethod()]
        public void LSRequestForAnotherStationIsForwardedWhileHopsRemain()
        {
            FullResult forwarded = GeoNetworkingUnitModel.LSRequestReceived(1);

            Assert.AreEqual("0:[]1:[LS_REQUEST-000000000003-000000000001-000000000004]", forwarded.ToString());
            // The forwarded copy has a hop limit one below the pooled request's.
            Assert.AreEqual(GNPacketPool.lsReq1.comHeader.hopLimit - 1, forwarded.broadcasted[0].comHeader.hopLimit);
            // Request 4 has no hop left, so it is neither answered nor forwarded.
            Assert.AreEqual("0:[]0:[]", GeoNetworkingUnitModel.LSRequestReceived(4).ToString(), "its last hop is used up");
        }

        [TestMethod()]
        public void DuplicateLSRequestIsIgnored()
        {
            GeoNetworkingUnitModel.LSRequestReceived(1);

            // The second copy of request 1 produces no output.
            Assert.AreEqual("0:[]0:[]", GeoNetworkingUnitModel.LSRequestReceived(1).ToString());
        }

        [TestMethod()]
        public void LSReplyForTheLocalAddressSendsTheBufferedPayloadAndEndsTheSearch()
        {
            GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a2);

            // The reply sends the buffered A. It also releases the search's own request, which had
            // been held back while no neighbour was known.
            Assert.AreEqual("1:[GEOUNICAST-000000000001-000000000001<A>-000000000002]1:[LS_REQUEST-000000000001-000000000001-000000000002]", GeoNetworkingUnitModel.LSReplyReceived(2).ToString());

            Assert.ThrowsExactly<InvalidOperationException>(() => GeoNetworkingUnitModel.LSTimer(GNAddressPool.a2));
            Assert.AreEqual("GEOUNICAST-000000000001-000000000001<B>", GeoNetworkingUnitModel.GeoUnicast("B", GNAddressPool.a2).ToString());
        }

        [TestMethod()]
        public void LSReplyForAnotherStationIsBufferedUntilANeighbourIsNearer()
        {
            // Reply 3 is for another station and no neighbour is nearer to its destination, so
            // nothing goes out yet.
            Assert.AreEqual("0:[]0:[]", GeoNetworkingUnitModel.LSReplyReceived(3).ToString());

            Assert.AreEqual("1:[LS_REPLY-000000000002-000000000001-000000000003-000000000003]1:[LS_REQUEST-000000000003-000000000001-000000000004]", GeoNetworkingUnitModel.LSRequestReceived(1).ToString(),
                "the buffered reply goes out once its destination is heard");
        }

        [TestMethod()]
        public void LSReplyForAnotherStationIsForwardedToTheNearestNeighbour()
        {
            // Hearing request 3 makes a2 a known neighbour, so it can be chosen as the next hop.
            GeoNetworkingUnitModel.LSRequestReceived(3);
            try
            {
                // The pool's replies are all bound for the local position, where no neighbour is nearer:
                // this one is moved next to a2, heard at mpd3.
                GNPacketPool.lsRep1.destLPV.posData = PositionDataPool.mpd2;

                Assert.AreEqual("1:[LS_REPLY-000000000003-000000000001-000000000004-000000000002]0:[]", GeoNetworkingUnitModel.LSReplyReceived(1).ToString());
            }
            finally
            {
                // The pooled reply was changed in place, so the pool is reset for the tests that
                // read it later.
                ModelState.Reset(typeof(GNPacketPool));
            }
        }

        [TestMethod()]
        public void LSReplyWithItsLastHopIsDroppedButItsSourceIsLearnt()
        {
            // Reply 5 has used its last hop, so it is not forwarded, but its source a3 is still
            // added to the table.
            Assert.AreEqual("0:[]0:[]", GeoNetworkingUnitModel.LSReplyReceived(5).ToString());

            Assert.AreEqual("GEOUNICAST-000000000001-000000000001<A>", GeoNetworkingUnitModel.GeoUnicast("A", GNAddressPool.a3).ToString());
        }
    }
}
