/*
 * Capital Greek letter symbols, numbered 0 to 10 in declared order.
 */
namespace MathMLControl
{
    public enum enum_Symbols_Greek_Big
    {
        Delta,
        Phi,
        Gamma,
        Lambda,
        Pi,
        Theta,
        Sigma,
        Upsi,
        Omega,
        Xi,
        Psi,
    }
}
