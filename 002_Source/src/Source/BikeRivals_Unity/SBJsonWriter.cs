class SBJsonWriter
{
}
