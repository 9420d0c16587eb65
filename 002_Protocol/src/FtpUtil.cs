using System.IO;
using System.Net;

/// <summary>
/// Uploads files to an FTP server with a user and password.
/// </summary>
public class FtpUtil
{
	private string _address;
	private string _id;
	private string _password;

	public FtpUtil(string address, string id, string password)
	{
		_address = address;
		_id = id;
		_password = password;
	}

	/// <summary>
	/// Creates each directory level of the path that the server does not hold yet.
	/// </summary>
	public void FTPDirectioryCheck(string path)
	{
		string dir = _address;
		foreach (string name in path.Split('/'))
		{
			dir += "/" + name;
			try
			{
				CreateRequest(dir, WebRequestMethods.Ftp.MakeDirectory).GetResponse().Close();
			}
			catch (WebException)
			{
				// The directory exists already.
			}
		}
	}

	public void Upload(string filePath, byte[] data)
	{
		FtpWebRequest request = CreateRequest(_address + "/" + filePath, WebRequestMethods.Ftp.UploadFile);
		using (Stream stream = request.GetRequestStream())
		{
			stream.Write(data, 0, data.Length);
		}
		request.GetResponse().Close();
	}

	private FtpWebRequest CreateRequest(string uri, string method)
	{
		FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
		request.Method = method;
		request.Credentials = new NetworkCredential(_id, _password);
		return request;
	}
}
