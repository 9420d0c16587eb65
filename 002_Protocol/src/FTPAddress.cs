/*
 * Component holding the FTP address that ErrorReport reads before uploading reports.
 */
using UnityEngine;

public class FTPAddress : MonoBehaviour {

    public string _ftpAddress = string.Empty;
}
