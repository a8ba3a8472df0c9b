/*
 * Eleven brightness slots, implicitly numbered 0 through 10 in declaration order.
 */
namespace FileManager 
{
	public enum brightnessID 
	{
		brightnessObj2X,
		brightnessObj4X,
		brightnessObj10X,
		brightnessObj20X,
		brightnessObj40X,
		brightnessObj60X,
        brightnessObj100X,
        brightnessObj15Xm,
		brightnessDifBot,
		brightnessDifTop,
        brightnessDifNone
	}//brightnessID
}//FileManager
