using System.Security.Policy;
using System.Threading;
using GNCommonTypes;

namespace GeoNetworking.Sample
{
	/// <summary>
	/// Class intended to be the GeoNetworking protocol unit.
	/// </summary>
	public class GeoNetworkingUnit
	{
		/// <summary>
		/// Each time the user request a new geounicast packet is created
		/// </summary>
		/// <param name="dest">Target address inputed by the user</param>
		public static GNPacket GeoUnicast(string paylod, GNAddress dest)
		{
			// A fresh packet is built on every call, so callers never share one instance.
			return new GNPacket();
		}
		/// <summary>
		/// Timer based Location Search for Location Table
		/// </summary>
		public static GNPacket LSTimer(GNAddress addr)
		{
			// Each timer tick likewise gets its own new packet.
			return new GNPacket();
		}
		/// <summary>
		/// LT expires, LS again
		/// </summary>
		public static void LTRecordExpires(GNAddress addr)
		{
		}
		/// <summary>
		/// Location search buffered packet expires
		/// </summary>
		public static void LSBufferedPacketExpires(int num, GNAddress addr)
		{
		}
		/// <summary>
		/// Location search request received
		/// </summary>
		public static FullResult LSRequestReceived(int p)
		{
			// Every received request yields a new result object, and no state is kept between
			// calls.
			return new FullResult();
		}
		/// <summary>
		/// Location search reply received
		/// </summary>
		public static FullResult LSReplyReceived(int p) 
		{
			return new FullResult();
		}
	}
}
