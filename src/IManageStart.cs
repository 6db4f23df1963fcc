/*
 * Startup hook with an integer priority and a redeclared ToString for naming.
 */
using UnityEngine;

public interface IManageStart
{
    void ManageStart();
    int Priority();
    string ToString();
}
