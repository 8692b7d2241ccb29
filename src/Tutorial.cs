/*
 * Loads tutorial rows, sorts them by Order, and makes GetBean find a row by its Order value.
 */
using UnityEngine;

public class Tutorial:AbsExcelData<TutorialBean, int>
{
    public Tutorial(string fileName):base(fileName){
        listBean.Sort(delegate(TutorialBean a, TutorialBean b) {
            return a.Order - b.Order;
        } );
    }
    protected override bool Equals(TutorialBean bean, int key) {
        return bean.Order == key;
    }
}
