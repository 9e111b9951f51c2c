// Stand-in for the EMBEDDED namespace of a plug-in: src/FriendsGUI.cs only imports it.
namespace EMBEDDED
{
}
