#include "Drawing.h"

namespace app
{
    bool Drawing::add(geo::Shape* shape)
    {
        if (shape == nullptr || m_Count == MAX_SHAPES)
            return false;
        m_Shapes[m_Count++] = shape;
        return true;
    }

    /* Sums the areas of the shapes,
       scaled. */
    double Drawing::totalArea(double scale) const
    {
        double total = 0;
        for (int i = 0; i < m_Count; i++)
        {
            total += m_Shapes[i]->area();
        }
        return scale > 0 ? total * scale : total;
    }
}
