/*
 * Runs fixed scenarios against GeoNetworkingUnitModel. Each method takes an address or packet from
 * the pools, prints the call it is about to make, calls a model operation and prints the returned
 * packet or FullResult. The model is reached only through static calls, so any state it keeps
 * carries from one step to the next, and the order of steps within a method is part of the
 * scenario. Main, the entry point C# runs, replays a single LSReplyReceived step.
 */
using System;
using GNCommonTypes;

namespace GeoNetworking
{
    public class Runner
    {
        public static void MainA()
        {
            GNAddress mid = GNAddressPool.a2;
            GNPacket packetToSend = GNPacketPool.lsReq1;
            GNPacket packetDiscarded2 = GNPacketPool.lsReq3;
            FullResult result;
            // Write rather than WriteLine, so the result printed after the slash lands on the same
            // console line as this call label.
            Console.Out.Write("LSRequestReceived(" + packetToSend + ")");
            // The model receives only an integer; the pool packet is used just for the printed
            // label.
            result = GeoNetworkingUnitModel.LSRequestReceived(1);
            Console.Out.WriteLine("/" + result);

            Console.Out.Write("GeoUnicast(" + mid + ")");
            GNPacket out1 = GeoNetworkingUnitModel.GeoUnicast("A", mid);
            Console.Out.WriteLine("/" + out1);

            // WriteLine is used here because LTRecordExpires returns nothing to print.
            Console.Out.WriteLine("LTRecordExpires(" + mid + ")");
            GeoNetworkingUnitModel.LTRecordExpires(mid);

            // Makes the same GeoUnicast call as above with the same arguments, so any difference
            // in the printed packet can only come from what changed between the two calls.
            Console.Out.Write("GeoUnicast(" + mid + ")");
            out1 = GeoNetworkingUnitModel.GeoUnicast("A", mid);
            Console.Out.WriteLine("/" + out1);

            Console.Out.Write("LSRequestReceived(" + packetDiscarded2 + ")");
            result = GeoNetworkingUnitModel.LSRequestReceived(3);
            Console.Out.WriteLine("/" + result);

            return;
        }


        public static void MainX()
        {
            GNAddress mid = GNAddressPool.a2;
            GNPacket packetDiscarded2 = GNPacketPool.lsReq3;
            Console.Out.Write("GeoUnicast(" + mid + ")");
            GNPacket out1 = GeoNetworkingUnitModel.GeoUnicast("A", mid);
            Console.Out.WriteLine("/" + out1);

            Console.Out.Write("GeoUnicast(" + mid + ")");
            // A second identical call, so the two printed packets can be compared directly.
            out1 = GeoNetworkingUnitModel.GeoUnicast("A", mid);
            Console.Out.WriteLine("/" + out1);

            Console.Out.Write("LSRequestReceived(" + packetDiscarded2 + ")");
            FullResult result = GeoNetworkingUnitModel.LSRequestReceived(3);
            Console.Out.WriteLine("/" + result);

            return;
        }


        public static void Mainq()
        {
            GNAddress mid = GNAddressPool.a2;
            GNPacket packetToSend = GNPacketPool.lsReq1;
            GNPacket packetDiscarded2 = GNPacketPool.lsReq3;

            // LSRequestReceived(3) is called before and after LSRequestReceived(1), so its two
            // results can be compared around that call.
            Console.Out.Write("LSRequestReceived(" + packetDiscarded2 + ")");
            FullResult result = GeoNetworkingUnitModel.LSRequestReceived(3);
            Console.Out.WriteLine("/" + result);
            
            Console.Out.Write("LSRequestReceived(" + packetToSend + ")");
            result = GeoNetworkingUnitModel.LSRequestReceived(1);
            Console.Out.WriteLine("/" + result);

            Console.Out.Write("LSRequestReceived(" + packetDiscarded2 + ")");
            result = GeoNetworkingUnitModel.LSRequestReceived(3);
            Console.Out.WriteLine("/" + result);

            return;
        }


        public static void Main()
        {
            GNPacket packetDiscarded2 = GNPacketPool.lsRep3;
            FullResult result;
            Console.Out.Write("LSReplyReceived(" + packetDiscarded2 + ")");
            result = GeoNetworkingUnitModel.LSReplyReceived(5);
            Console.Out.WriteLine("/" + result);
            
            return;
        }

        public static void Main2()
        {
            GNAddress mid = GNAddressPool.a2;
            GNPacket packet = GNPacketPool.lsReq3;

            Console.Out.WriteLine("GeoUnicast(" + mid + ")");
            GNPacket packetOut = GeoNetworkingUnitModel.GeoUnicast("A", mid);
            // This reads comHeader, so a null packet from GeoUnicast would throw here. Unlike the
            // other methods, labels and results are printed on separate lines.
            Console.Out.WriteLine(packetOut + " : " + packetOut.comHeader.hdType);

            Console.Out.WriteLine("LSTimer(" + mid + ")");
            packetOut = GeoNetworkingUnitModel.LSTimer(mid);
            Console.Out.WriteLine(packetOut + " : " + packetOut.comHeader.hdType);

            Console.Out.WriteLine("LSRequestReceived(" + packet + ")");
            FullResult result = GeoNetworkingUnitModel.LSRequestReceived(3);
            // WriteLine(object) prints the FullResult through its ToString.
            Console.Out.WriteLine(result);

            return;
        }
    }
}
