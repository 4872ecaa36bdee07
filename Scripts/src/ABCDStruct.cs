/// <summary>
/// Holds four unsigned 32-bit values, A to D, as public fields.
/// </summary>
struct ABCDStruct 

{ 

    public uint A,B,C,D; 

} 
