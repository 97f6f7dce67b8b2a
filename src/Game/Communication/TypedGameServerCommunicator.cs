/*
 * Replaces response deserialization with Json.NET under TypeNameHandling.Auto, so type names
 * embedded in the JSON choose concrete classes, resolved through one binder built on first use.
 */
using System.Runtime.Serialization;
using MideRel.Extensions;
using MideRel.ServerComms.GameServerComms;
using Newtonsoft.Json;

namespace BoardKings.Game.Communication
{
	public class TypedGameServerCommunicator : GameServerCommunicator
	{
		SerializationBinder _cachedSerializationBinder;

		public TypedGameServerCommunicator(string serverBaseAddress) : base(serverBaseAddress)
		{

		}

		/// <summary>
		/// Built lazily on first read and reused for every later response.
		/// </summary>
		protected SerializationBinder CachedSerializationBinder
		{
			get
			{
				if (_cachedSerializationBinder == null)
				{
					_cachedSerializationBinder = InstantiateJsonDeserializationBinder();
				}

				return _cachedSerializationBinder;
			}
		}

			
		protected override TResponse DeserializeResponse<TResponse>(string responseData)
		{
			return JsonConvert.DeserializeObject<TResponse>(
				responseData,
				new JsonSerializerSettings
					{
						TypeNameHandling = TypeNameHandling.Auto,
						Binder = CachedSerializationBinder
					});
		}

		/// <summary>
		/// Virtual, so a subclass can supply its own binder; CachedSerializationBinder calls it
		/// once unless it returns null.
		/// </summary>
		protected virtual SerializationBinder InstantiateJsonDeserializationBinder()
		{
			AssemblyIgnoringTypedBinder serializationBinder = new AssemblyIgnoringTypedBinder();

			serializationBinder.RegisterNamespaceTranslation("CommonObjects.Player.Data.News.", "DataObjects.Player.Data.News.");

			return serializationBinder;

		}
	}
}
