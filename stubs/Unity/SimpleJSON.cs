// Stand-in for the SimpleJSON library: only its namespace, which GraphicsResMgr imports; nothing in
// it is used.
namespace SimpleJSON
{
}
