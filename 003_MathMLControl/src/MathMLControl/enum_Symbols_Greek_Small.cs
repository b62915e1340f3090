/*
 * Lower-case Greek letter symbols, 25 members numbered 0 to 24 in declared order, listing both phi
 * and phiv, pi and piv.
 */
namespace MathMLControl
{
    public enum enum_Symbols_Greek_Small
    {
        alpha,
        beta,
        chi,
        delta,
        epsi,
        phi,
        gamma,
        eta,
        iota,
        phiv,
        kappa,
        lambda,
        mu,
        nu,
        pi,
        theta,
        rho,
        sigma,
        tau,
        upsi,
        piv,
        omega,
        xi,
        psi,
        zeta,
    }
}
