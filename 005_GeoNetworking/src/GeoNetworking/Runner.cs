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
            GNPacket packetDiscarded = GNPacketPool.lsReq2;
            GNPacket packetDiscarded2 = GNPacketPool.lsReq3;
            GNPacket lsRep1 = GNPacketPool.lsRep1;
            GNPacket lsRep2 = GNPacketPool.lsRep2;
            FullResult result;
            GNPacket packetToDiscard = lsRep2;
            Console.Out.Write("LSRequestReceived(" + packetToSend + ")");
            result = GeoNetworkingUnitModel.LSRequestReceived(1);
            Console.Out.WriteLine("/" + result);

            Console.Out.Write("GeoUnicast(" + mid + ")");
            GNPacket out1 = GeoNetworkingUnitModel.GeoUnicast("A", mid);
            Console.Out.WriteLine("/" + out1);

            Console.Out.WriteLine("LTRecordExpires(" + mid + ")");
            GeoNetworkingUnitModel.LTRecordExpires(mid);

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
            GNPacket packetToSend = GNPacketPool.lsReq1;
            GNPacket packetDiscarded = GNPacketPool.lsReq2;
            GNPacket packetDiscarded2 = GNPacketPool.lsReq3;
            GNPacket lsRep1 = GNPacketPool.lsRep1;
            GNPacket lsRep2 = GNPacketPool.lsRep2;
            Console.Out.Write("GeoUnicast(" + mid + ")");
            GNPacket out1 = GeoNetworkingUnitModel.GeoUnicast("A", mid);
            Console.Out.WriteLine("/" + out1);

            Console.Out.Write("GeoUnicast(" + mid + ")");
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
            GNPacket packetDiscarded = GNPacketPool.lsReq2;
            GNPacket packetDiscarded2 = GNPacketPool.lsReq3;
            GNPacket lsRep1 = GNPacketPool.lsRep1;
            GNPacket lsRep2 = GNPacketPool.lsRep2;

            Console.Out.Write("LSRequestReceived(" + packetDiscarded2 + ")");
            FullResult result = GeoNetworkingUnitModel.LSRequestReceived(3);
            Console.Out.WriteLine("/" + result);
            
            GNPacket packetToDiscard = packetToSend;
            Console.Out.Write("LSRequestReceived(" + packetToDiscard + ")");
            result = GeoNetworkingUnitModel.LSRequestReceived(1);
            Console.Out.WriteLine("/" + result);

            Console.Out.Write("LSRequestReceived(" + packetDiscarded2 + ")");
            result = GeoNetworkingUnitModel.LSRequestReceived(3);
            Console.Out.WriteLine("/" + result);

            return;
        }


        public static void Main()
        {
            GNAddress mid = GNAddressPool.a2;
            GNPacket packetToSend = GNPacketPool.lsRep1;
            GNPacket packetDiscarded = GNPacketPool.lsRep2;
            GNPacket packetDiscarded2 = GNPacketPool.lsRep3;
            GNPacket lsRep1 = GNPacketPool.lsRep4;
            GNPacket lsRep2 = GNPacketPool.lsRep5;
            FullResult result;
            GNPacket packetToDiscard = packetToSend;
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
            Console.Out.WriteLine(packetOut + " : " + packetOut.comHeader.hdType);

            Console.Out.WriteLine("LSTimer(" + mid + ")");
            packetOut = GeoNetworkingUnitModel.LSTimer(mid);
            Console.Out.WriteLine(packetOut + " : " + packetOut.comHeader.hdType);

            Console.Out.WriteLine("LSRequestReceived(" + packet + ")");
            FullResult result = GeoNetworkingUnitModel.LSRequestReceived(3); ;
            Console.Out.WriteLine(result);

            return;
        }
    }
}
