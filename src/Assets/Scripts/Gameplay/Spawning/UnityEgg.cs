namespace UnityEgg
{
}
