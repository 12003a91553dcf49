/*
 * Declares bmW, which extends bmi and implements bWx.
 */
namespace rqo220j
{
	class bmW:bmi,bWx
{
public bmW(){ }
/// <summary>
/// Passes the argument and the new instance to bWJ.st.
/// </summary>
public bmW(tfx a)
{
bWJ.st(a,this);
}

	
}
}
