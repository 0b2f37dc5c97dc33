// Stand-in for the client library of the document server (DocuWare.Platform.ServerClient), which no
// package registry serves. The project only holds a connection (Shared.dwconn) and calls none of its
// members, so the class is empty.
namespace DocuWare.Platform.ServerClient
{
    public class ServiceConnection
    {
    }
}
