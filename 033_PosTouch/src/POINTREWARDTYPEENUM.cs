/*
 * Point reward modes; NONE is 0 and the other three follow as 1 to 3.
 */
namespace PosTouch
{
	internal enum POINTREWARDTYPEENUM
	{
		NONE,
		SETPOINTCARD,
		INTEGRALTYPE,
		ACCORDINGPRODUCT
	}
}
