namespace SimpleHttpImages
{
}
