/*
 * Declares the building-system categories and a lazily created provider that posts to a set URL
 * through AutoCAD's internal web service client. It stores the reply for later reads. RequestUrl
 * must be set before Response is first read while online.
 */
namespace DRADATOR
{
    
    
public enum MEPsystem 
{
    DUCT,
    PIPE,
    SLEEVE,
    CHASE,
    ELEC,
    ESLEEVE,
    SPRINK,
    FSLEEVE,
    WALL,
    HANGER,
    NONE
}




}
namespace Singletons
{
	public sealed partial class RemoteProvider : Singletons.IRemoteProvider
	{
        private RemoteProvider()
		{
			// Starts with an empty response rather than null.
			response = string.Empty;
		}

		static RemoteProvider()
		{
			initialized = true;
		}

		public static Singletons.IRemoteProvider Instance
		{
			get
			{
				// Created on first access; later reads return the same object.
				if (instance == null)
				{
					instance = new RemoteProvider();
				}
				return instance;
			}
		}

		public string Identifier
		{
			get
			{
				return SingletonHolder166.GetIdentifier();
			}
		}

		public bool IsAvailable
		{
			get
			{
				return ConnectivityHelper.IsOnline();
			}
		}

		public string Hint
		{
			get
			{
				return null;
			}
		}

		public string RequestUrl
		{
			set
			{
				requestUrl = value;
			}
		}

		public string Response
		{
			get
			{
				// When offline, no request is sent and whatever response was stored earlier is
				// returned, which starts empty.
				if (IsAvailable)
				{
					if (SingletonHolder072.IsNullOrEmpty(response))
					{
						// Posts to requestUrl with JSON parsing and keeps the result in response.
						response = WebServiceClient.Send(requestUrl, null, Autodesk.AutoCAD.Internal.HttpMethod.Post, Autodesk.AutoCAD.Internal.WebServiceRequestParsingMode.Json, "", "");
					}
				}
				return response;
			}
		}


    }
}
