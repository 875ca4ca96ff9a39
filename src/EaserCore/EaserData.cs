using System;
using System.Collections.Generic;

namespace EaserCore
{

/// <summary>
/// The named ease curves (the EaserEase members without a textbook formula), by name.
/// </summary>
[Serializable]
public class EaserData
{
    public List<EaserEaseObject> eases = new List<EaserEaseObject>();
}

}
