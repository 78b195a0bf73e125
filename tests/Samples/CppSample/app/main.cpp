#include "Drawing.h"

static int run()
{
    app::Drawing drawing;
    geo::Circle circle(1, 2.0);
    geo::Square square(2, 3.0);
    drawing.add(&circle);
    drawing.add(&square);
    return drawing.totalArea(1.0) > 0 ? 0 : 1;
}

int main()
{
    return run();
}
