using System.IO;
using System.Xml.Serialization;
using FileManager;
using Xunit;

namespace FileManager.Tests
{
    public class SerializerTests
    {
        [Fact]
        public void LampBrightnessValuesRoundTripInBrightnessIdOrder()
        {
            lampSerializer lamp = new lampSerializer();
            float[] values = new float[11];
            for (int i = 0; i < values.Length; i++)
                values[i] = i + 0.5f;
            Assert.True(lamp.SetBrightnessValues(values));

            float[] read = new float[11];
            lamp.GetBrightnessValues(ref read);
            Assert.Equal(values, read);
            Assert.Equal(7.5f, lamp.BrightnessObjective15Xm);
            Assert.Equal(read[(int)brightnessID.brightnessDifNone], lamp.BrightnessDiffuserNone);
        }
    }
}
