// Bridge from LitJson 0.19.0 to the JsonData members that src/LitJsonExtensions.cs calls.
namespace LitJson
{
    public static class JsonDataBridge
    {
        extension(JsonData jd)
        {
            public bool IsNatural => jd.IsInt || jd.IsLong;
            public bool IsReal => jd.IsDouble;
            public long GetNatural() => (long)jd;
            public double GetReal() => (double)jd;
            public string GetString() => ((IJsonWrapper)jd).GetString();
            public bool GetBoolean() => ((IJsonWrapper)jd).GetBoolean();
        }
    }
}
