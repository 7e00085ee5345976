/*
 * Models a GeoNetworking unit's location service and packet forwarding as Spec Explorer rules,
 * bound to the implementation type named in the TypeBinding attribute. All model state is static:
 * a location table of per-address records, per-address buffers of payloads waiting for a location
 * reply and of forwarded packets waiting for a next hop, one buffer for packets sent while no
 * neighbour is known, and LS timer, retry and cached-request maps keyed by address. Local sends
 * enter through GeoUnicast, which either builds a packet at once or buffers the payload and issues
 * an LS request, and LSTimer resends that request or gives up. Received requests and replies first
 * pass ProcessCommonHeader and NonDuplicatePacket, which update the table and flush buffers, and
 * then are answered, delivered or forwarded. Requirement.Capture calls record which requirement
 * each path covers.
 */
namespace GeoNetworking {
    
    using Microsoft.Modeling;
    
    
    /// <summary>
    /// Position kept for the local station and for each location table entry; as a struct it is
    /// stored inline and copied on plain assignment.
    /// </summary>
    public struct LocalPositionVector {
        
        public GNCommonTypes.MinPositionData posData;
        
        public GNCommonTypes.AddPositionData addData;
        
        /// <summary>
        /// Copies every position and additional field from a long vector, so the stored fix is
        /// replaced as a whole.
        /// </summary>
        public void Assign(GNCommonTypes.LongPositionVector lpv) {
            this.posData.lattitude = lpv.posData.lattitude;
            this.posData.longitude = lpv.posData.longitude;
            this.posData.timestamp = lpv.posData.timestamp;
            this.addData.altitude = lpv.addData.altitude;
            this.addData.heading = lpv.addData.heading;
            this.addData.speed = lpv.addData.speed;
            this.addData.posAccuracy = lpv.addData.posAccuracy;
            this.addData.tstAccuracy = lpv.addData.tstAccuracy;
            this.addData.altAccuracy = lpv.addData.altAccuracy;
            this.addData.headingAccuracy = lpv.addData.headingAccuracy;
            this.addData.speedAccuracy = lpv.addData.speedAccuracy;
        }
        
        /// <summary>
        /// Copies only latitude, longitude and timestamp; addData keeps what it held, so heading,
        /// speed and accuracies may stay from an older fix.
        /// </summary>
        public void Assign(GNCommonTypes.ShortPositionVector spv) {
            this.posData.lattitude = spv.posData.lattitude;
            this.posData.longitude = spv.posData.longitude;
            this.posData.timestamp = spv.posData.timestamp;
        }
    }
    
    public class LocationTableRecord {
        
        /// <summary>
        /// lpv is a field of a class, so a call such as locationTable[a].lpv.Assign(...) changes
        /// the stored record in place, not a copy.
        /// </summary>
        public LocalPositionVector lpv;
        
        /// <summary>
        /// True while a location request for this address is outstanding; GeoUnicast then buffers
        /// payloads instead of building packets.
        /// </summary>
        public bool isLSPending;
        
        /// <summary>
        /// Set when the last packet naming this address as originator or last hop came straight
        /// from it; SendAsTSB and DetermineLLAddress look only at records with this flag.
        /// </summary>
        public bool isNeighbour;
        
        /// <summary>
        /// Last accepted sequence number from this address as originator, compared by
        /// NonDuplicatePacket.
        /// </summary>
        public ushort seqNumber;
    }
    
    /// <summary>
    /// Bounded FIFO of packets that discards the oldest entry to make room for a new one.
    /// </summary>
    internal class PacketBuffer {
        
        /// <summary>
        /// Stays 0 until MaxSize is set, and it must be set before the first push: with 0 the full
        /// check holds on an empty queue and Dequeue throws InvalidOperationException.
        /// </summary>
        private int maxSize;
        
        private System.Collections.Generic.Queue<GNCommonTypes.GNPacket> buffer = new System.Collections.Generic.Queue<GNCommonTypes.GNPacket>();
        
        public void push(GNCommonTypes.GNPacket p) {
            Requirement.Capture("7.5.3");
            // Example with maxSize 3 holding p1, p2, p3: push(p4) dequeues p1 and leaves p2, p3,
            // p4.
            if ((this.buffer.Count == this.maxSize)) {
                this.buffer.Dequeue();
            }
            this.buffer.Enqueue(p);
        }
        
        /// <summary>
        /// Throws InvalidOperationException on an empty buffer; the flush loops test isEmpty before
        /// calling it.
        /// </summary>
        public GNCommonTypes.GNPacket get() {
            return this.buffer.Dequeue();
        }
        
        public bool isEmpty {
            get {
                return (this.buffer.Count == 0);
            }
        }
        
        public int Size {
            get {
                return this.buffer.Count;
            }
        }
        
        /// <summary>
        /// Write-only; setting it does not trim packets already queued.
        /// </summary>
        public int MaxSize {
            set {
                this.maxSize = value;
            }
        }
    }
    
    /// <summary>
    /// Same drop-oldest bounded policy as PacketBuffer, holding payload strings and also allowing
    /// one entry to be removed by index.
    /// </summary>
    internal class SDUBuffer {
        
        private int maxSize;
        
        private System.Collections.Generic.IList<string> buffer = new System.Collections.Generic.List<string>();
        
        public void push(string p) {
            // Full means Count equals maxSize, so index 0, the oldest payload, is removed before
            // appending; maxSize must be set first for the same reason as in PacketBuffer.
            if ((this.buffer.Count == this.maxSize)) {
                Requirement.Capture("7.4.2/2");
                this.buffer.RemoveAt(0);
            }
            Requirement.Capture("7.4.2/1");
            this.buffer.Add(p);
        }
        
        /// <summary>
        /// Returns the oldest payload; on an empty list buffer[0] throws
        /// ArgumentOutOfRangeException, so callers check isEmpty first.
        /// </summary>
        public string pop() {
            Requirement.Capture("7.4.2/3");
            string temp = this.buffer[0];
            this.buffer.RemoveAt(0);
            return temp;
        }
        
        /// <summary>
        /// Index 0 is the oldest payload; later entries shift down by one.
        /// </summary>
        public void remove(int i) {
            this.buffer.RemoveAt(i);
        }
        
        public bool isEmpty {
            get {
                return (this.buffer.Count == 0);
            }
        }
        
        public int Size {
            get {
                return this.buffer.Count;
            }
        }
        
        public int MaxSize {
            set {
                this.maxSize = value;
            }
        }
    }
    
    /// <summary>
    /// Spec Explorer model: methods marked Rule are the explored actions, and Condition.IsTrue
    /// inside a rule limits the states in which that rule is enabled.
    /// </summary>
    [Microsoft.Modeling.TypeBinding("GeoNetworking.Sample.GeoNetworkingUnit")]
    internal class GeoNetworkingUnitModel {
        
        /// <summary>
        /// Records are created LS-pending by GeoUnicast, or with isLSPending cleared when a
        /// received packet names an unknown address.
        /// </summary>
        private static System.Collections.Generic.IDictionary<GNCommonTypes.GNAddress, GeoNetworking.LocationTableRecord> locationTable = new System.Collections.Generic.Dictionary<GNCommonTypes.GNAddress, GeoNetworking.LocationTableRecord>();
        
        private static GNCommonTypes.GNAddress localAddress;
        
        private static GeoNetworking.LocalPositionVector localPositionVector;
        
        /// <summary>
        /// Next sequence number to hand out; read and advanced only through GetSequenceNumber.
        /// </summary>
        private static ushort seqNumber;
        
        /// <summary>
        /// Payloads from GeoUnicast waiting for a location reply, keyed by destination; flushed as
        /// GEOUNICAST packets once that address is heard from.
        /// </summary>
        private static System.Collections.Generic.IDictionary<GNCommonTypes.GNAddress, GeoNetworking.SDUBuffer> lsBuffer = new System.Collections.Generic.Dictionary<GNCommonTypes.GNAddress, GeoNetworking.SDUBuffer>();
        
        /// <summary>
        /// Forwarded replies with no closer neighbour, keyed by final destination; flushed when a
        /// packet arrives from that address.
        /// </summary>
        private static System.Collections.Generic.IDictionary<GNCommonTypes.GNAddress, GeoNetworking.PacketBuffer> ucBuffer = new System.Collections.Generic.Dictionary<GNCommonTypes.GNAddress, GeoNetworking.PacketBuffer>();
        
        /// <summary>
        /// Packets SendAsTSB could not send for lack of neighbours; flushed as broadcasts by the
        /// next received packet of any kind.
        /// </summary>
        private static GeoNetworking.PacketBuffer bcBuffer = new GeoNetworking.PacketBuffer();
        
        /// <summary>
        /// A key here means an LS timer runs for that address and enables LSTimer; the stored value
        /// is not read.
        /// </summary>
        private static System.Collections.Generic.IDictionary<GNCommonTypes.GNAddress, bool> lsTimers = new System.Collections.Generic.Dictionary<GNCommonTypes.GNAddress, bool>();
        
        /// <summary>
        /// Retransmissions already made for the pending LS request, starting at 0.
        /// </summary>
        private static System.Collections.Generic.IDictionary<GNCommonTypes.GNAddress, int> lsRetCounters = new System.Collections.Generic.Dictionary<GNCommonTypes.GNAddress, int>();
        
        /// <summary>
        /// LS request built by GeoUnicast, kept so LSTimer resends the same packet with its
        /// original sequence number.
        /// </summary>
        private static System.Collections.Generic.IDictionary<GNCommonTypes.GNAddress, GNCommonTypes.GNPacket> lsRequestCash = new System.Collections.Generic.Dictionary<GNCommonTypes.GNAddress, GNCommonTypes.GNPacket>();
        
        /// <summary>
        /// Used as TST_MAX / 2 = 2147483647, the half-range limit of the wraparound timestamp
        /// tests.
        /// </summary>
        private static uint TST_MAX = uint.MaxValue;
        
        /// <summary>
        /// Result built by the current receive rule; reset at the start of LSRequestReceived and
        /// LSReplyReceived before ProcessCommonHeader adds flushed packets to it.
        /// </summary>
        private static GNCommonTypes.FullResult fres;
        
        /// <summary>
        /// Used as SN_MAX / 2 = 32767 (integer division) in NonDuplicatePacket.
        /// </summary>
        private static int SN_MAX = ushort.MaxValue;
        
        /// <summary>
        /// Returns the current number and advances it, wrapping through the ushort cast: 65535 is
        /// returned and the counter becomes 0. Each packet builder consumes one number per call.
        /// </summary>
        private static ushort GetSequenceNumber() {
            ushort retval = GeoNetworkingUnitModel.seqNumber;
            GeoNetworkingUnitModel.seqNumber = ((ushort)((retval + 1)));
            return retval;
        }
        
        /// <summary>
        /// Sets the local identity and position from the pools and sizes bcBuffer before any rule
        /// can push to it.
        /// </summary>
        static GeoNetworkingUnitModel() {
            GeoNetworkingUnitModel.localAddress = GNCommonTypes.GNAddressPool.a1;
            GeoNetworkingUnitModel.seqNumber = 0;
            bcBuffer.MaxSize = GNCommonTypes.MIB.itsGnBcForwardingPacketBufferSize;
            localPositionVector.posData = GNCommonTypes.PositionDataPool.mpd1;
            localPositionVector.addData = GNCommonTypes.PositionDataPool.apd1;
        }
        
        /// <summary>
        /// Local request to send payload to deAddr. Returns the built packet when the destination
        /// is known and not pending, the LS request when one is issued and a neighbour exists, and
        /// nullPacket when the payload is only buffered.
        /// </summary>
        [Microsoft.Modeling.Rule(Action="GeoUnicast(payload, deAddr)/result")]
        public static GNCommonTypes.GNPacket GeoUnicast(string payload, GNCommonTypes.GNAddress deAddr) {
            GeoNetworking.SDUBuffer buffer;
            GNCommonTypes.GNPacket lsRequest;
            if (GeoNetworkingUnitModel.locationTable.ContainsKey(deAddr)) {
                // A request is already outstanding, so the payload only joins the buffer and no
                // second request is sent.
                if (GeoNetworkingUnitModel.locationTable[deAddr].isLSPending) {
                    Requirement.Capture("9.2.4.2.2/1.a");
                    if (GeoNetworkingUnitModel.lsBuffer.ContainsKey(deAddr)) {
                        buffer = GeoNetworkingUnitModel.lsBuffer[deAddr];
                    }
                    else {
                        buffer = new GeoNetworking.SDUBuffer();
                        GeoNetworkingUnitModel.lsBuffer[deAddr] = buffer;
                        // MaxSize is set before the push below, as SDUBuffer requires.
                        buffer.MaxSize = GNCommonTypes.MIB.itsGnLocationServicePacketBufferSize;
                    }
                    buffer.push(payload);
                    return GNCommonTypes.GNPacket.nullPacket;
                }
                else {
                    // CreateGeoUnicastPacket reads this record's position as the destination
                    // position.
                    return CreateGeoUnicastPacket(payload, deAddr);
                }
            }
            else {
                // Unknown destination: buffer the payload, cache a new LS request, start its timer
                // at 0 retries and add a pending record, so later calls for deAddr take the
                // buffering branch.
                Requirement.Capture("9.2.4.2.2/2-");
                buffer = new GeoNetworking.SDUBuffer();
                GeoNetworkingUnitModel.lsBuffer[deAddr] = buffer;
                buffer.MaxSize = GNCommonTypes.MIB.itsGnLocationServicePacketBufferSize;
                buffer.push(payload);
                lsRequest = CreateLSRequest(deAddr);
                GeoNetworkingUnitModel.lsRequestCash[deAddr] = lsRequest;
                // Every path that removes a location record also removes the timer and counter
                // entries, so with no record for deAddr these Add calls find no existing key,
                // which would throw.
                GeoNetworkingUnitModel.lsTimers.Add(deAddr, true);
                GeoNetworkingUnitModel.lsRetCounters.Add(deAddr, 0);
                GeoNetworkingUnitModel.locationTable.Add(deAddr, InitLocTableRecord(deAddr));
                // Without neighbours SendAsTSB parks the request in bcBuffer and the caller gets
                // nullPacket.
                if (SendAsTSB(lsRequest)) {
                    return lsRequest;
                }
                else {
                    return GNCommonTypes.GNPacket.nullPacket;
                }
            }
        }
        
        /// <summary>
        /// Returns true when any location record is marked neighbour; otherwise the packet is
        /// pushed onto bcBuffer, dropping its oldest if full, and false is returned. Only the count
        /// of collected neighbours is used.
        /// </summary>
        private static bool SendAsTSB(GNCommonTypes.GNPacket packet) {
            System.Collections.Generic.ISet<GNCommonTypes.GNAddress> destSet = new System.Collections.Generic.HashSet<GNCommonTypes.GNAddress>();
            foreach (GNCommonTypes.GNAddress addr in GeoNetworkingUnitModel.locationTable.Keys) {
                if (GeoNetworkingUnitModel.locationTable[addr].isNeighbour) {
                    destSet.Add(addr);
                }
            }
            if ((destSet.Count == 0)) {
                Requirement.Capture("->9.3.5.2/2");
                GeoNetworkingUnitModel.bcBuffer.push(packet);
                return false;
            }
            else {
                Requirement.Capture("->9.3.5.2/5");
                return true;
            }
        }
        
        /// <summary>
        /// A new record is LS-pending with default position (timestamp 0) and sequence number 0;
        /// callers creating records for heard addresses clear isLSPending afterwards.
        /// </summary>
        private static GeoNetworking.LocationTableRecord InitLocTableRecord(GNCommonTypes.GNAddress addr) {
            GeoNetworking.LocationTableRecord temp = new GeoNetworking.LocationTableRecord();
            temp.isLSPending = true;
            temp.isNeighbour = false;
            temp.seqNumber = 0;
            temp.lpv = default(GeoNetworking.LocalPositionVector);
            return temp;
        }
        
        /// <summary>
        /// Builds an LS_REQUEST seeking destAddr: no payload, local address and position as both
        /// sender and source, and a fresh sequence number.
        /// </summary>
        private static GNCommonTypes.GNPacket CreateLSRequest(GNCommonTypes.GNAddress destAddr) {
            GNCommonTypes.GNPacket temp = new GNCommonTypes.GNPacket();
            temp.comHeader.version = GNCommonTypes.MIB.itsGnProtocolVersion;
            temp.comHeader.embPType = GNCommonTypes.EmbeddedPacketType.ANY;
            temp.comHeader.hdType = GNCommonTypes.HeaderType.LS_REQUEST;
            temp.comHeader.stationType = GNCommonTypes.MIB.itsGnStationtype;
            temp.comHeader.payloadlength = 0;
            temp.comHeader.trafficClass = GNCommonTypes.GNPacket.InitialTrafficClass;
            temp.comHeader.hopLimit = GNCommonTypes.MIB.itsGnDefaultHopLimit;
            temp.comHeader.senderLPV.gnAddr = GeoNetworkingUnitModel.localAddress;
            temp.comHeader.senderLPV.posData = GeoNetworkingUnitModel.localPositionVector.posData;
            temp.comHeader.senderLPV.addData = GeoNetworkingUnitModel.localPositionVector.addData;
            temp.seqNumber = GetSequenceNumber();
            temp.lifeTime = 1000;
            temp.soughtAddr = destAddr;
            temp.sourceLPV.gnAddr = GeoNetworkingUnitModel.localAddress;
            temp.sourceLPV.posData = GeoNetworkingUnitModel.localPositionVector.posData;
            temp.sourceLPV.addData = GeoNetworkingUnitModel.localPositionVector.addData;
            return temp;
        }
        
        /// <summary>
        /// Builds an LS_REPLY to the requester: destLPV takes its address and posData only, while
        /// sender and source are this station.
        /// </summary>
        private static GNCommonTypes.GNPacket CreateLSReply(GNCommonTypes.LongPositionVector destLPV) {
            GNCommonTypes.GNPacket temp = new GNCommonTypes.GNPacket();
            temp.comHeader.version = GNCommonTypes.MIB.itsGnProtocolVersion;
            temp.comHeader.embPType = GNCommonTypes.EmbeddedPacketType.ANY;
            temp.comHeader.hdType = GNCommonTypes.HeaderType.LS_REPLY;
            temp.comHeader.stationType = GNCommonTypes.MIB.itsGnStationtype;
            temp.comHeader.payloadlength = 0;
            temp.comHeader.trafficClass = GNCommonTypes.GNPacket.InitialTrafficClass;
            temp.comHeader.hopLimit = GNCommonTypes.MIB.itsGnDefaultHopLimit;
            temp.comHeader.senderLPV.gnAddr = GeoNetworkingUnitModel.localAddress;
            temp.comHeader.senderLPV.posData = GeoNetworkingUnitModel.localPositionVector.posData;
            temp.comHeader.senderLPV.addData = GeoNetworkingUnitModel.localPositionVector.addData;
            temp.seqNumber = GetSequenceNumber();
            temp.lifeTime = 1000;
            temp.destLPV.gnAddr = destLPV.gnAddr;
            temp.destLPV.posData = destLPV.posData;
            temp.sourceLPV.gnAddr = GeoNetworkingUnitModel.localAddress;
            temp.sourceLPV.posData = GeoNetworkingUnitModel.localPositionVector.posData;
            temp.sourceLPV.addData = GeoNetworkingUnitModel.localPositionVector.addData;
            return temp;
        }
        
        /// <summary>
        /// Fires the LS timer for addr, enabled only while lsTimers holds addr. Resends the cached
        /// request until the counter reaches itsGnLocationServiceMaxRetrans, then removes all state
        /// for addr, buffered payloads included. With a maximum of 2: counter 0 to 1 resend, 1 to 2
        /// resend, the third firing clears everything.
        /// </summary>
        [Microsoft.Modeling.Rule(Action="LSTimer(addr)/result")]
        public static GNCommonTypes.GNPacket LSTimer(GNCommonTypes.GNAddress addr) {
            Condition.IsTrue(GeoNetworkingUnitModel.lsTimers.ContainsKey(addr));
            if ((GeoNetworkingUnitModel.lsRetCounters[addr] < GNCommonTypes.MIB.itsGnLocationServiceMaxRetrans)) {
                Requirement.Capture("9.2.4.2.3/2");
                GeoNetworkingUnitModel.lsRetCounters[addr] = (GeoNetworkingUnitModel.lsRetCounters[addr] + 1);
                // The timer entry is kept, so the rule stays enabled for the next firing.
                if (SendAsTSB(GeoNetworkingUnitModel.lsRequestCash[addr])) {
                    return GeoNetworkingUnitModel.lsRequestCash[addr];
                }
                else {
                    return GNCommonTypes.GNPacket.nullPacket;
                }
            }
            else {
                Requirement.Capture("9.2.4.2.3/3");
                // Dictionary.Remove returns false for an absent key, so each removal runs even if
                // that map never held addr.
                GeoNetworkingUnitModel.locationTable.Remove(addr);
                GeoNetworkingUnitModel.lsTimers.Remove(addr);
                GeoNetworkingUnitModel.lsRetCounters.Remove(addr);
                GeoNetworkingUnitModel.lsBuffer.Remove(addr);
                GeoNetworkingUnitModel.lsRequestCash.Remove(addr);
                return GNCommonTypes.GNPacket.nullPacket;
            }
        }
        
        /// <summary>
        /// Enabled only while addr has a record; removes it together with all location-service
        /// state for addr.
        /// </summary>
        [Microsoft.Modeling.Rule(Action="LTRecordExpires(addr)")]
        public static void LTRecordExpires(GNCommonTypes.GNAddress addr) {
            Condition.IsTrue(GeoNetworkingUnitModel.locationTable.ContainsKey(addr));
            GeoNetworkingUnitModel.locationTable.Remove(addr);
            GeoNetworkingUnitModel.lsTimers.Remove(addr);
            GeoNetworkingUnitModel.lsRetCounters.Remove(addr);
            GeoNetworkingUnitModel.lsBuffer.Remove(addr);
            GeoNetworkingUnitModel.lsRequestCash.Remove(addr);
            return;
        }
        
        /// <summary>
        /// Drops the payload at index num, 0 being the oldest, from addr's LS buffer; the condition
        /// keeps num within 0 to Size - 1, so remove stays in range.
        /// </summary>
        [Microsoft.Modeling.Rule(Action="LSBufferedPacketExpires(num, addr)")]
        public static void LSBufferedPacketExpires(int num, GNCommonTypes.GNAddress addr) {
            Condition.IsTrue((((0 <= num) 
                        && (GeoNetworkingUnitModel.lsBuffer.ContainsKey(addr) && (GeoNetworkingUnitModel.lsBuffer[addr].Size > num)))));
            GeoNetworkingUnitModel.lsBuffer[addr].remove(num);
            return;
        }
        
        /// <summary>
        /// Reception of a pooled LS request: p from 1 to 4 selects that pool entry and any other
        /// value selects lsReq5. Returns fres with replies and flushed packets in sent and
        /// forwarded copies in broadcasted.
        /// </summary>
        [Microsoft.Modeling.Rule(Action="LSRequestReceived(p)/result")]
        public static GNCommonTypes.FullResult LSRequestReceived(int p) {
            GNCommonTypes.GNPacket packet;
            switch (p) {
                case 1:
                    packet = GNCommonTypes.GNPacketPool.lsReq1;
                    break;
                case 2:
                    packet = GNCommonTypes.GNPacketPool.lsReq2;
                    break;
                case 3:
                    packet = GNCommonTypes.GNPacketPool.lsReq3;
                    break;
                case 4:
                    packet = GNCommonTypes.GNPacketPool.lsReq4;
                    break;
                default:
                    packet = GNCommonTypes.GNPacketPool.lsReq5;
                    break;
            }
            // fres must be fresh before ProcessCommonHeader runs, because that method adds flushed
            // packets to it.
            GeoNetworkingUnitModel.fres = new GNCommonTypes.FullResult(true);
            // The && short-circuits: ProcessCommonHeader runs for every packet, so its flushes
            // happen even for beacons and duplicates, while the sequence check runs only for
            // non-beacons.
            if ((ProcessCommonHeader(packet) && NonDuplicatePacket(packet))) {
                // addr is the last hop and sourceAddr the originator; they differ when the request
                // was forwarded.
                GNCommonTypes.GNAddress addr = packet.comHeader.senderLPV.gnAddr;
                GNCommonTypes.GNAddress sourceAddr = packet.sourceLPV.gnAddr;
                GNCommonTypes.LongPositionVector sourceLPV = packet.sourceLPV;
                if ((GeoNetworkingUnitModel.locationTable.ContainsKey(sourceAddr) == false)) {
                    GeoNetworkingUnitModel.locationTable[sourceAddr] = InitLocTableRecord(sourceAddr);
                    GeoNetworkingUnitModel.locationTable[sourceAddr].isLSPending = false;
                }
                // Updates only when the packet's timestamp is newer under wraparound: greater by
                // at most TST_MAX/2, or smaller by more than TST_MAX/2. Stored 10, new 20 updates;
                // stored 4294967290, new 5 updates; stored 20, new 10, or equal timestamps, leave
                // the record. A fresh record's 0 is replaced by any timestamp from 1 to
                // 2147483647.
                if (!(((sourceLPV.posData.timestamp <= GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.posData.timestamp) 
                            || ((sourceLPV.posData.timestamp - GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.posData.timestamp) 
                            > (GeoNetworkingUnitModel.TST_MAX / 2))) 
                            && ((GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.posData.timestamp <= sourceLPV.posData.timestamp) 
                            || !((GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.posData.timestamp - sourceLPV.posData.timestamp) 
                            > (GeoNetworkingUnitModel.TST_MAX / 2))))) {
                    Requirement.Capture("9.2.4.4-9.3.5.3/3->B.2");
                    GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.Assign(sourceLPV);
                }
                // Originator equal to last hop means it was heard directly.
                if ((sourceAddr.Equals(addr) == false)) {
                    Requirement.Capture("9.2.4.4-9.3.5.3/4");
                    GeoNetworkingUnitModel.locationTable[sourceAddr].isNeighbour = false;
                }
                else {
                    GeoNetworkingUnitModel.locationTable[sourceAddr].isNeighbour = true;
                }
                // Request seeks this station: the reply goes straight to the originator's MID.
                if (packet.soughtAddr.Equals(GeoNetworkingUnitModel.localAddress)) {
                    Requirement.Capture("9.2.4.4/5");
                    GNCommonTypes.GNPacket lsReply = CreateLSReply(sourceLPV);
                    GeoNetworkingUnitModel.fres.sent = GeoNetworkingUnitModel.fres.sent.Add(new GNCommonTypes.SentPacket(lsReply, sourceAddr.MID));
                }
                else {
                    // Request seeks another station: rebroadcast with this station as sender
                    // unless the hop limit runs out.
                    Requirement.Capture("9.2.4.3->9.3.5.3");
                    GNCommonTypes.GNPacket upHeader = UpdateHeader(packet);
                    if ((upHeader.isNull() == false)) {
                        GeoNetworkingUnitModel.fres.broadcasted = GeoNetworkingUnitModel.fres.broadcasted.Add(upHeader);
                    }
                }
            }
            return GeoNetworkingUnitModel.fres;
        }
        
        /// <summary>
        /// Common step for every received packet, keyed by the last-hop sender: stores its position
        /// without a timestamp check, marks it neighbour, then moves into fres its LS-buffered
        /// payloads, its unicast-buffered packets and the whole broadcast buffer. Returns false for
        /// BEACON so the caller stops here.
        /// </summary>
        private static bool ProcessCommonHeader(GNCommonTypes.GNPacket packet) {
            GNCommonTypes.GNAddress addr = packet.comHeader.senderLPV.gnAddr;
            if ((GeoNetworkingUnitModel.locationTable.ContainsKey(addr) == false)) {
                GeoNetworkingUnitModel.locationTable[addr] = InitLocTableRecord(addr);
                GeoNetworkingUnitModel.locationTable[addr].isLSPending = false;
            }
            // Position is written before the LS flush because CreateGeoUnicastPacket copies the
            // destination position from this record.
            GeoNetworkingUnitModel.locationTable[addr].lpv.posData = packet.comHeader.senderLPV.posData;
            GeoNetworkingUnitModel.locationTable[addr].lpv.addData = packet.comHeader.senderLPV.addData;
            GeoNetworkingUnitModel.locationTable[addr].isNeighbour = true;
            if ((GeoNetworkingUnitModel.lsBuffer.ContainsKey(addr) 
                        && (GeoNetworkingUnitModel.lsBuffer[addr].isEmpty == false))) {
                Requirement.Capture("9.3.3/3.a");
                // The do-while is reached only after the isEmpty check above, so pop never runs on
                // an empty buffer.
                do {
                    GeoNetworkingUnitModel.fres.sent = GeoNetworkingUnitModel.fres.sent.Add(new GNCommonTypes.SentPacket(CreateGeoUnicastPacket(GeoNetworkingUnitModel.lsBuffer[addr].pop(), addr), addr.MID));
                } while ((GeoNetworkingUnitModel.lsBuffer[addr].isEmpty == false));
                // Sender is reachable now, so location service for it ends; its lsBuffer entry
                // stays as an empty buffer.
                GeoNetworkingUnitModel.locationTable[addr].isLSPending = false;
                GeoNetworkingUnitModel.lsTimers.Remove(addr);
                GeoNetworkingUnitModel.lsRetCounters.Remove(addr);
            }
            if ((GeoNetworkingUnitModel.ucBuffer.ContainsKey(addr) 
                        && (GeoNetworkingUnitModel.ucBuffer[addr].isEmpty == false))) {
                Requirement.Capture("9.3.3/3.b");
                do {
                    GeoNetworkingUnitModel.fres.sent = GeoNetworkingUnitModel.fres.sent.Add(new GNCommonTypes.SentPacket(GeoNetworkingUnitModel.ucBuffer[addr].get(), addr.MID));
                } while ((GeoNetworkingUnitModel.ucBuffer[addr].isEmpty == false));
            }
            // The sender was just marked neighbour, so every packet SendAsTSB parked is broadcast
            // now.
            if ((GeoNetworkingUnitModel.bcBuffer.isEmpty == false)) {
                Requirement.Capture("9.3.3/3.c");
                do {
                    GeoNetworkingUnitModel.fres.broadcasted = GeoNetworkingUnitModel.fres.broadcasted.Add(GeoNetworkingUnitModel.bcBuffer.get());
                } while ((GeoNetworkingUnitModel.bcBuffer.isEmpty == false));
            }
            if ((packet.comHeader.hdType == GNCommonTypes.HeaderType.BEACON)) {
                Requirement.Capture("9.3.3/5");
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Accepts a packet only if its sequence number is newer, under 16-bit wraparound, than the
        /// one stored for its originator (not the last hop), and stores it. With 5 stored: 6 and
        /// 32772 are accepted, 5, 4 and 32773 rejected; with 65530 stored, 3 is accepted since
        /// 65530 - 3 = 65527 exceeds 32767.
        /// </summary>
        private static bool NonDuplicatePacket(GNCommonTypes.GNPacket packet) {
            ushort seqNumber = packet.seqNumber;
            GNCommonTypes.GNAddress addr = packet.sourceLPV.gnAddr;
            // When the originator is also the sender and was first heard in this call,
            // ProcessCommonHeader has already made its record with seqNumber 0, so this branch
            // compares against 0 and accepts only 1 to 32767.
            if ((GeoNetworkingUnitModel.locationTable.ContainsKey(addr) == true)) {
                ushort prevSeqNumber = GeoNetworkingUnitModel.locationTable[addr].seqNumber;
                if (!(((seqNumber <= prevSeqNumber) 
                            || ((seqNumber - prevSeqNumber) 
                            > (GeoNetworkingUnitModel.SN_MAX / 2))) 
                            && ((seqNumber >= prevSeqNumber) 
                            || !((prevSeqNumber - seqNumber) 
                            > (GeoNetworkingUnitModel.SN_MAX / 2))))) {
                    Requirement.Capture("A+");
                    GeoNetworkingUnitModel.locationTable[addr].seqNumber = seqNumber;
                    return true;
                }
                else {
                    Requirement.Capture("A-");
                    return false;
                }
            }
            else {
                // Unknown originator: create a heard record and accept whatever number the packet
                // carries.
                Requirement.Capture("A+");
                GeoNetworkingUnitModel.locationTable[addr] = InitLocTableRecord(addr);
                GeoNetworkingUnitModel.locationTable[addr].isLSPending = false;
                GeoNetworkingUnitModel.locationTable[addr].seqNumber = seqNumber;
                return true;
            }
        }
        
        /// <summary>
        /// Builds a GEOUNICAST packet carrying s to dest. dest must have a location record, else
        /// the indexer throws KeyNotFoundException, and that record's position becomes destLPV;
        /// payloadlength is s.Length cast to ushort.
        /// </summary>
        private static GNCommonTypes.GNPacket CreateGeoUnicastPacket(string s, GNCommonTypes.GNAddress dest) {
            GNCommonTypes.GNPacket temp = new GNCommonTypes.GNPacket();
            temp.comHeader.version = GNCommonTypes.MIB.itsGnProtocolVersion;
            temp.comHeader.embPType = GNCommonTypes.EmbeddedPacketType.ANY;
            temp.comHeader.hdType = GNCommonTypes.HeaderType.GEOUNICAST;
            temp.comHeader.stationType = GNCommonTypes.MIB.itsGnStationtype;
            temp.comHeader.payloadlength = ((ushort)(s.Length));
            temp.comHeader.trafficClass = GNCommonTypes.GNPacket.InitialTrafficClass;
            temp.comHeader.hopLimit = GNCommonTypes.MIB.itsGnDefaultHopLimit;
            temp.comHeader.senderLPV.gnAddr = GeoNetworkingUnitModel.localAddress;
            temp.comHeader.senderLPV.posData = GeoNetworkingUnitModel.localPositionVector.posData;
            temp.comHeader.senderLPV.addData = GeoNetworkingUnitModel.localPositionVector.addData;
            temp.seqNumber = GetSequenceNumber();
            temp.lifeTime = 1000;
            temp.sourceLPV.gnAddr = GeoNetworkingUnitModel.localAddress;
            temp.sourceLPV.posData = GeoNetworkingUnitModel.localPositionVector.posData;
            temp.sourceLPV.addData = GeoNetworkingUnitModel.localPositionVector.addData;
            temp.destLPV.gnAddr = dest;
            temp.destLPV.posData = GeoNetworkingUnitModel.locationTable[dest].lpv.posData;
            temp.payload = s;
            return temp;
        }
        
        /// <summary>
        /// Makes a forwarded copy: decrements the hop limit on the clone and returns nullPacket
        /// when it reaches 0, so a hop limit of 1 drops the packet and 3 forwards it with 2.
        /// Otherwise this station becomes sender; source, destination and sequence number keep the
        /// received values.
        /// </summary>
        private static GNCommonTypes.GNPacket UpdateHeader(GNCommonTypes.GNPacket inp) {
            GNCommonTypes.GNPacket inhm = inp.Clone();
            inhm.comHeader.hopLimit = ((byte)((inhm.comHeader.hopLimit - 1)));
            if ((inhm.comHeader.hopLimit == 0)) {
                Requirement.Capture("9.3.5.3/6;9.3.4.3/9");
                return GNCommonTypes.GNPacket.nullPacket;
            }
            else {
                inhm.comHeader.senderLPV.gnAddr = GeoNetworkingUnitModel.localAddress;
                inhm.comHeader.senderLPV.posData = GeoNetworkingUnitModel.localPositionVector.posData;
                inhm.comHeader.senderLPV.addData = GeoNetworkingUnitModel.localPositionVector.addData;
            }
            return inhm;
        }
        
        /// <summary>
        /// Reception of a pooled LS reply: p from 1 to 4 selects that entry and other values
        /// lsRep5. After the common header and duplicate checks it updates the originator's record
        /// and flushes its buffers, then either ends local location service for that originator or
        /// forwards the reply toward its destination.
        /// </summary>
        [Microsoft.Modeling.Rule(Action="LSReplyReceived(p)/result")]
        public static GNCommonTypes.FullResult LSReplyReceived(int p) {
            GNCommonTypes.GNPacket packet;
            switch (p) {
                case 1:
                    packet = GNCommonTypes.GNPacketPool.lsRep1;
                    break;
                case 2:
                    packet = GNCommonTypes.GNPacketPool.lsRep2;
                    break;
                case 3:
                    packet = GNCommonTypes.GNPacketPool.lsRep3;
                    break;
                case 4:
                    packet = GNCommonTypes.GNPacketPool.lsRep4;
                    break;
                default:
                    packet = GNCommonTypes.GNPacketPool.lsRep5;
                    break;
            }
            GeoNetworkingUnitModel.fres = new GNCommonTypes.FullResult(true);
            if ((ProcessCommonHeader(packet) && NonDuplicatePacket(packet))) {
                GNCommonTypes.GNAddress addr = packet.comHeader.senderLPV.gnAddr;
                GNCommonTypes.GNAddress sourceAddr = packet.sourceLPV.gnAddr;
                GNCommonTypes.LongPositionVector sourceLPV = packet.sourceLPV;
                if ((GeoNetworkingUnitModel.locationTable.ContainsKey(sourceAddr) == false)) {
                    GeoNetworkingUnitModel.locationTable[sourceAddr] = InitLocTableRecord(sourceAddr);
                    GeoNetworkingUnitModel.locationTable[sourceAddr].isLSPending = false;
                }
                if (!(((sourceLPV.posData.timestamp <= GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.posData.timestamp) 
                            || ((sourceLPV.posData.timestamp - GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.posData.timestamp) 
                            > (GeoNetworkingUnitModel.TST_MAX / 2))) 
                            && ((GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.posData.timestamp <= sourceLPV.posData.timestamp) 
                            || !((GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.posData.timestamp - sourceLPV.posData.timestamp) 
                            > (GeoNetworkingUnitModel.TST_MAX / 2))))) {
                    Requirement.Capture("9.2.4.2.4-9.3.4.3/3->B.2");
                    GeoNetworkingUnitModel.locationTable[sourceAddr].lpv.Assign(sourceLPV);
                }
                if ((sourceAddr.Equals(addr) == false)) {
                    Requirement.Capture("9.2.4.2.4-9.3.4.3/4");
                    GeoNetworkingUnitModel.locationTable[sourceAddr].isNeighbour = false;
                }
                else {
                    GeoNetworkingUnitModel.locationTable[sourceAddr].isNeighbour = true;
                }
                // These flushes are keyed by the originator; ProcessCommonHeader already flushed
                // the last hop, so they differ only for forwarded replies.
                if ((GeoNetworkingUnitModel.lsBuffer.ContainsKey(sourceAddr) 
                            && (GeoNetworkingUnitModel.lsBuffer[sourceAddr].isEmpty == false))) {
                    Requirement.Capture("9.2.4.2.4-9.3.4.3/5.a");
                    do {
                        GeoNetworkingUnitModel.fres.sent = GeoNetworkingUnitModel.fres.sent.Add(new GNCommonTypes.SentPacket(CreateGeoUnicastPacket(GeoNetworkingUnitModel.lsBuffer[sourceAddr].pop(), sourceAddr), sourceAddr.MID));
                    } while ((GeoNetworkingUnitModel.lsBuffer[sourceAddr].isEmpty == false));
                    GeoNetworkingUnitModel.locationTable[sourceAddr].isLSPending = false;
                }
                if ((GeoNetworkingUnitModel.ucBuffer.ContainsKey(sourceAddr) 
                            && (GeoNetworkingUnitModel.ucBuffer[sourceAddr].isEmpty == false))) {
                    Requirement.Capture("9.2.4.2.4-9.3.4.3/5.b");
                    do {
                        GeoNetworkingUnitModel.fres.sent = GeoNetworkingUnitModel.fres.sent.Add(new GNCommonTypes.SentPacket(GeoNetworkingUnitModel.ucBuffer[sourceAddr].get(), sourceAddr.MID));
                    } while ((GeoNetworkingUnitModel.ucBuffer[sourceAddr].isEmpty == false));
                }
                // Reply to this station's request: stop the timer and retries; the cached request
                // stays in lsRequestCash.
                if (packet.destLPV.gnAddr.Equals(GeoNetworkingUnitModel.localAddress)) {
                    Requirement.Capture("9.2.4.2.4/8-9");
                    GeoNetworkingUnitModel.lsTimers.Remove(sourceAddr);
                    GeoNetworkingUnitModel.lsRetCounters.Remove(sourceAddr);
                }
                else {
                    Requirement.Capture("9.2.4.3->9.3.4.3");
                    GNCommonTypes.ShortPositionVector destLPV = packet.destLPV;
                    GNCommonTypes.GNAddress destAddr = packet.destLPV.gnAddr;
                    // A forwarding station may not know the destination, so a heard record with
                    // timestamp 0 is created for the comparison and writes below.
                    if ((GeoNetworkingUnitModel.locationTable.ContainsKey(destAddr) == false)) {
                        GeoNetworkingUnitModel.locationTable[destAddr] = InitLocTableRecord(destAddr);
                        GeoNetworkingUnitModel.locationTable[destAddr].isLSPending = false;
                    }
                    GNCommonTypes.GNPacket upHeader = UpdateHeader(packet);
                    // Same wraparound test as above: a newer destination position in the reply
                    // updates the table; otherwise, if forwarding goes ahead, the table's position
                    // replaces the one in the forwarded header.
                    if (!(((destLPV.posData.timestamp <= GeoNetworkingUnitModel.locationTable[destAddr].lpv.posData.timestamp) 
                                || ((destLPV.posData.timestamp - GeoNetworkingUnitModel.locationTable[destAddr].lpv.posData.timestamp) 
                                > (GeoNetworkingUnitModel.TST_MAX / 2))) 
                                && ((GeoNetworkingUnitModel.locationTable[destAddr].lpv.posData.timestamp <= destLPV.posData.timestamp) 
                                || !((GeoNetworkingUnitModel.locationTable[destAddr].lpv.posData.timestamp - destLPV.posData.timestamp) 
                                > (GeoNetworkingUnitModel.TST_MAX / 2))))) {
                        Requirement.Capture("9.3.4.3/6->B.2");
                        GeoNetworkingUnitModel.locationTable[destAddr].lpv.Assign(destLPV);
                    }
                    else {
                        if ((upHeader.isNull() == false)) {
                            Requirement.Capture("9.3.4.3/8->B.3");
                            upHeader.destLPV.posData = GeoNetworkingUnitModel.locationTable[destAddr].lpv.posData;
                        }
                    }
                    if ((upHeader.isNull() == false)) {
                        // The next hop is chosen from destLPV as received, not from a position
                        // written into upHeader above.
                        GNCommonTypes.LLAddress forwardTo = DetermineLLAddress(destLPV);
                        // No neighbour closer than this station, or a non-greedy algorithm: hold
                        // the packet in the destination's unicast buffer until that destination is
                        // heard.
                        if ((forwardTo.isNull() == true)) {
                            Requirement.Capture("9.3.4.3/11");
                            if (GeoNetworkingUnitModel.ucBuffer.ContainsKey(destAddr)) {
                                GeoNetworkingUnitModel.ucBuffer[destAddr].push(upHeader);
                            }
                            else {
                                GeoNetworking.PacketBuffer pb = new GeoNetworking.PacketBuffer();
                                // MaxSize is set before the first push, as PacketBuffer requires.
                                pb.MaxSize = GNCommonTypes.MIB.itsGnUcForwardingPacketBufferSize;
                                pb.push(upHeader);
                                GeoNetworkingUnitModel.ucBuffer.Add(destAddr, pb);
                            }
                        }
                        else {
                            Requirement.Capture("9.3.4.3/13");
                            GeoNetworkingUnitModel.fres.sent = GeoNetworkingUnitModel.fres.sent.Add(new GNCommonTypes.SentPacket(upHeader, forwardTo));
                        }
                    }
                }
            }
            return GeoNetworkingUnitModel.fres;
        }
        
        /// <summary>
        /// Manhattan distance on latitude and longitude; (10, 20) and (13, 16) give 3 + 4 = 7.
        /// </summary>
        private static int Distance(GeoNetworking.LocalPositionVector x1, GNCommonTypes.ShortPositionVector x2) {
            return (System.Math.Abs((x1.posData.lattitude - x2.posData.lattitude)) + System.Math.Abs((x1.posData.longitude - x2.posData.longitude)));
        }
        
        /// <summary>
        /// Chooses a next hop toward a position. For UNSPECIFIED or GREEDY it returns the MID of
        /// the neighbour strictly closer to the target than this station and than any neighbour met
        /// before it, so ties keep the earlier one; if none beats this station the result is
        /// nullAddress. Any other algorithm yields nullAddress.
        /// </summary>
        private static GNCommonTypes.LLAddress DetermineLLAddress(GNCommonTypes.ShortPositionVector spv) {
            GNCommonTypes.LLAddress retval = GNCommonTypes.LLAddress.nullAddress;
            if ((GNCommonTypes.MIB.itsGnGeoUnicastForwardingAlgorithm != GNCommonTypes.GUCForwardAlgorithm.UNSPECIFIED) 
                        && !(GNCommonTypes.MIB.itsGnGeoUnicastForwardingAlgorithm 
                            == GNCommonTypes.GUCForwardAlgorithm.GREEDY)) {
                if ((GNCommonTypes.MIB.itsGnGeoUnicastForwardingAlgorithm != GNCommonTypes.GUCForwardAlgorithm.CBF)) {
                    Requirement.Capture("C.2-");
                }
            }
            else {
                Requirement.Capture("C.2+");
                // Example: local distance 10 with neighbours at 12, 8 and 6 returns the MID of the
                // one at 6; neighbours at 10 and 12 give nullAddress.
                int minDistance = Distance(localPositionVector, spv);
                int distance;
                foreach (GNCommonTypes.GNAddress addr in GeoNetworkingUnitModel.locationTable.Keys) {
                    if (GeoNetworkingUnitModel.locationTable[addr].isNeighbour) {
                        if ((distance = Distance(GeoNetworkingUnitModel.locationTable[addr].lpv, spv)) < minDistance) {
                            minDistance = distance;
                            retval = addr.MID;
                        }
                    }
                }
            }
            return retval;
        }
    }
}
