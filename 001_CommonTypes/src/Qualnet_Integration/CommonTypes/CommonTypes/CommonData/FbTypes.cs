/*
 * Holds GeoNetworking test data as value types: two fixed-capacity lists that each keep up to five
 * packets in separate fields instead of an array, a result that pairs two modeling sequences, and
 * enums for configuration, header kinds, forwarding algorithms and processing outcomes. A list is
 * filled with Add, copied with Assign and compared with Equals, which checks only the first Count
 * slots. Use the bool constructors to get a proper empty list or result, because default
 * construction leaves every slot and sequence at its default value.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace GNCommonTypes
{
    /// <summary>
    /// A list of at most five GNPacket values kept in five fields, so copying the struct copies
    /// every item with it.
    /// </summary>
    public struct GNPacketList
    {
        GNPacket item0;
        GNPacket item1;
        GNPacket item2;
        GNPacket item3;
        GNPacket item4;
        /// <summary>
        /// Number of filled slots, from 0 to 5; slots at or above this index are ignored by Equals
        /// and ToString.
        /// </summary>
        int size;

        /// <summary>
        /// The bool argument is never read; this constructor sets every slot to GNPacket.nullPacket
        /// and Count to zero.
        /// </summary>
        public GNPacketList(bool x)
        {
            item0 = GNPacket.nullPacket;
            item1 = GNPacket.nullPacket;
            item2 = GNPacket.nullPacket;
            item3 = GNPacket.nullPacket;
            item4 = GNPacket.nullPacket;
            size = 0;
        }

        /// <summary>
        /// Puts p into the slot indexed by the current size and then increments size, so after
        /// three Adds the next packet lands in item3. When five packets are already held no case
        /// matches, so the packet is dropped without an error and Count stays 5.
        /// </summary>
        public void Add(GNPacket p)
        {
            switch (size)
            {
                case 0: item0 = p; size++; break;
                case 1: item1 = p; size++; break;
                case 2: item2 = p; size++; break;
                case 3: item3 = p; size++; break;
                case 4: item4 = p; size++; break;
            }
        }

        public int Count
        {
            get { return size; }
        }

        /// <summary>
        /// Two lists are equal when the other object is a GNPacketList of the same size and each of
        /// the first size slots matches through GNPacket.Equals. Slots past size are not compared,
        /// so two empty lists are always equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GNPacketList))
                return false;
            GNPacketList r = (GNPacketList)obj;
            if (r.size != size)
                return false;
            if (size > 0) if (!item0.Equals(r.item0)) return false;
            if (size > 1) if (!item1.Equals(r.item1)) return false;
            if (size > 2) if (!item2.Equals(r.item2)) return false;
            if (size > 3) if (!item3.Equals(r.item3)) return false;
            if (size > 4) if (!item4.Equals(r.item4)) return false;
            return true;
        }

        /// <summary>
        /// Overwrites this list with the size and all five slots of r, including its unused slots.
        /// </summary>
        public void Assign(GNPacketList r)
        {
            size = r.size;
            item0 = r.item0;
            item1 = r.item1;
            item2 = r.item2;
            item3 = r.item3;
            item4 = r.item4;
        }

        /// <summary>
        /// Adds size and the hashes of all five slots, unused ones included; the int sum wraps on
        /// overflow in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int h = 0;
            h += size;
            h += item0.GetHashCode();
            h += item1.GetHashCode();
            h += item2.GetHashCode();
            h += item3.GetHashCode();
            h += item4.GetHashCode();
            return h;
        }

        /// <summary>
        /// Writes the filled slots inside brackets, separated by commas, using each packet's own
        /// text form: two packets give "[a,b]" and an empty list gives "[]".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append('[');
            if (size > 0) builder.Append(item0);
            if (size > 1) { builder.Append(','); builder.Append(item1); }
            if (size > 2) { builder.Append(','); builder.Append(item2); }
            if (size > 3) { builder.Append(','); builder.Append(item3); }
            if (size > 4) { builder.Append(','); builder.Append(item4); }
            builder.Append(']');
            return builder.ToString();
        }

    }


    /// <summary>
    /// Has the same five-slot layout and the same rules as GNPacketList, but holds SentPacket
    /// values.
    /// </summary>
    public struct SentPacketList
    {
        SentPacket item0;
        SentPacket item1;
        SentPacket item2;
        SentPacket item3;
        SentPacket item4;
        int size;

        /// <summary>
        /// The bool argument is never read; each slot's packet is set to GNPacket.nullPacket, its
        /// laddr to LLAddress.nullAddress, and Count to zero.
        /// </summary>
        public SentPacketList(bool x)
        {
            item0.packet = GNPacket.nullPacket;
            item1.packet = GNPacket.nullPacket;
            item2.packet = GNPacket.nullPacket;
            item3.packet = GNPacket.nullPacket;
            item4.packet = GNPacket.nullPacket;
            item0.laddr = LLAddress.nullAddress;
            item1.laddr = LLAddress.nullAddress;
            item2.laddr = LLAddress.nullAddress;
            item3.laddr = LLAddress.nullAddress;
            item4.laddr = LLAddress.nullAddress;
            size = 0;
        }

        /// <summary>
        /// Fills slots in order like GNPacketList.Add and drops any item past the fifth without an
        /// error.
        /// </summary>
        public void Add(SentPacket p)
        {
            switch (size)
            {
                case 0: item0 = p; size++; break;
                case 1: item1 = p; size++; break;
                case 2: item2 = p; size++; break;
                case 3: item3 = p; size++; break;
                case 4: item4 = p; size++; break;
            }
        }

        public int Count
        {
            get { return size; }
        }

        /// <summary>
        /// Compares size first, then the first size slots through SentPacket.Equals; slots past
        /// size do not affect the result.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SentPacketList))
                return false;
            SentPacketList r = (SentPacketList)obj;
            if (r.size != size)
                return false;
            if (size > 0) if (!item0.Equals(r.item0)) return false;
            if (size > 1) if (!item1.Equals(r.item1)) return false;
            if (size > 2) if (!item2.Equals(r.item2)) return false;
            if (size > 3) if (!item3.Equals(r.item3)) return false;
            if (size > 4) if (!item4.Equals(r.item4)) return false;
            return true;
        }

        public void Assign(SentPacketList r)
        {
            size = r.size;
            item0 = r.item0;
            item1 = r.item1;
            item2 = r.item2;
            item3 = r.item3;
            item4 = r.item4;
        }

        /// <summary>
        /// Adds size and the hashes of all five slots, so unused slot contents change the value.
        /// </summary>
        public override int GetHashCode()
        {
            int h = 0;
            h += size;
            h += item0.GetHashCode();
            h += item1.GetHashCode();
            h += item2.GetHashCode();
            h += item3.GetHashCode();
            h += item4.GetHashCode();
            return h;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append('[');
            if (size > 0) builder.Append(item0);
            if (size > 1) { builder.Append(','); builder.Append(item1); }
            if (size > 2) { builder.Append(','); builder.Append(item2); }
            if (size > 3) { builder.Append(','); builder.Append(item3); }
            if (size > 4) { builder.Append(','); builder.Append(item4); }
            builder.Append(']');
            return builder.ToString();
        }

    }

    /// <summary>
    /// Pairs the packets recorded as broadcast with the packets recorded as sent, each kept as a
    /// modeling sequence.
    /// </summary>
    public struct FullResult
    {
        public Microsoft.Modeling.Sequence<GNPacket> broadcasted;
        public Microsoft.Modeling.Sequence<SentPacket> sent;

        /// <summary>
        /// The bool argument is never read; it creates two empty sequences.
        /// </summary>
        public FullResult(bool x)
        {
            this.broadcasted = new Microsoft.Modeling.Sequence<GNPacket>();
            this.sent = new Microsoft.Modeling.Sequence<SentPacket>();
        }

        /// <summary>
        /// Writes the sent count, a colon and the sent sequence, then the broadcast count, a colon
        /// and the broadcast sequence, with no separator between the two parts: one sent packet and
        /// no broadcasts give "1:", the sent text, then "0:" and the broadcast text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(sent.Count)
                   .Append(":")
                   .Append(sent)
                   .Append(broadcasted.Count)
                   .Append(":")
                   .Append(broadcasted);

            return builder.ToString();
        }
    }

    public enum LocalAddrConfMethod
    {
        AUTO,                      //Address auto-configuration method specified in ETSI EN 302 636-4-1 Annex C.2
        MANAGED                    //Address configured manually by management entity
    }

    public enum GNStationType
    {
        VEHICLE,
        ROADSIDE
    }

    /// <summary>
    /// Header kinds, with separate members for each shape of destination area under geo-anycast and
    /// geo-broadcast.
    /// </summary>
    public enum HeaderType
    {
        ANY,                  //Any GeoNetworking packet header (ipv6 encapsulation purpose)
        BEACON,               //Beacon Header
        GEOUNICAST,           //Geo-unicast Header
        GEOANYCAST_CIRCLE,    //Geo-anycast Header with circle destination area
        GEOANYCAST_RECT,      //Geo-anycast Header with rect destination area
        GEOANYCAST_ELIP,      //Geo-anycast Header with elip destination area
        GEOBROADCAST_CIRCLE,  //Geo-broadcast Header with circle destination area
        GEOBROADCAST_RECT,    //Geo-broadcast Header with rect destination area
        GEOBROADCAST_ELIP,    //Geo-broadcast Header with elip destination area
        TSB_SINGLE_HOP,       //Single-hop broadcast (SHB) Header 
        TSB_MULTI_HOP,        //Topologically-scoped Broadcast (TSB) multi-hop Header
        LS_REQUEST,           //Location service request Header
        LS_REPLY,             //Location service reply Header
        NULL
    }

    public enum EmbeddedPacketType
    {
        ANY,  //Any embedded packet type (encapsulation purpose)
        BTP_A,  //ITS BTP A
        BTP_B,  //ITS BTP B
        IPv6    //IPv6
    }

    /// <summary>
    /// Explicit numbers fix each member's integer value, so casts to and from int keep working if
    /// members are reordered.
    /// </summary>
    public enum GBCForwardAlgorithm
    {
        UNSPECIFIED = 0, //Unspecified
        SIMPLE = 1       //Simple GeoBroadcast ETSI EN 302 636-4-1 Annex E.2
    }


    public enum GUCForwardAlgorithm
    {
        UNSPECIFIED = 0, //Unspecified algorithm
        GREEDY = 1,      //Greedy forwarding algorithm ETSI EN 302 636-4-1 Annex E.3
        CBF = 2          //Contention Based forwarding ETSI EN 302 636-4-1 Annex E.4
    }

    public enum GAreaLineForwarding
    {
        DISABLED,   //Disabled   ETSI EN 302 636-4-1 Annex H
        ENABLED     //Enabled
    }

    /// <summary>
    /// Outcome of processing a packet: ACCEPTED or one of the named results that follow.
    /// </summary>
    public enum PacketProcessingResult
    {
        ACCEPTED,
        TOO_LONG,
        TOO_BIG_LT,
        TOO_SMALL_REPET,
        UNSUPPORTED_TC,
        UNSPECIFIED
    }
}
